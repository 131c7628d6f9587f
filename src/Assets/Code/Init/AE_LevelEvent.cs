/*
 * Base class for level events. It holds the level label and starts the Firebase map with that
 * label under "level". Subclasses add their own keys by overriding firebaseParams and building on
 * the base result.
 */
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using System.Collections.Generic;

namespace Assets.Code.Init {
  public abstract class AE_LevelEvent : IFirebaseEvent {
    public readonly string levelLabel;
    public abstract string eventName { get; }

    protected AE_LevelEvent(string levelLabel) {
      this.levelLabel = levelLabel;
    }

    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("level", levelLabel.firebaseParam());
  }
}
