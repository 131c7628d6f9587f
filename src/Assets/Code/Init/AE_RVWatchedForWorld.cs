/*
 * Records an rv_watched_for_world event for a named world, sent as a GA event or as a Firebase map
 * keyed "world_name".
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_RVWatchedForWorld : IConvertableToGAEvent {
    public readonly string worldName;

    public string eventName => "rv_watched_for_world";

    public AE_RVWatchedForWorld(string worldName) {
      this.worldName = worldName;
    }

    /// <summary>
    /// The action is passed as null, so the world name goes in the label position of the GA event.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, worldName);

    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("world_name", worldName.firebaseParam());
  }
}
