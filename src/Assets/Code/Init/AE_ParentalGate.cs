/*
 * Records whether the parental gate check was passed, as a GA event or a one-key Firebase map.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_ParentalGate : IConvertableToGAEvent {
    public readonly bool passed;

    public string eventName => "parental_gate";

    public AE_ParentalGate(bool passed) {
      this.passed = passed;
    }

    /// <summary>
    /// GA gets "Success" or "Failed", while Firebase gets the bool's ToString form, "True" or
    /// "False", so the two backends use different wording.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, passed ? "Success" : "Failed");

    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("passed", passed.ToString().firebaseParam());
  }
}
