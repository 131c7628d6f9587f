/*
 * Records a generic trigger with an action and a label chosen by the caller. Both go to GA as
 * action and label, and to Firebase as string parameters with the default trim.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_OnTrigger : IConvertableToGAEvent {
    public readonly string action, label;

    public string eventName => "on_trigger";

    public AE_OnTrigger(string action, string label) {
      this.action = action;
      this.label = label;
    }

    /// <summary>
    /// The fields are passed straight through, with no trimming or null handling here.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, action, label);

    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("action", action.firebaseParam()).
        addAnd("label", label.firebaseParam());
  }
}
