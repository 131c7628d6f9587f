/*
 * Records that a screen was shown. GA gets an app view rather than an event, and Firebase gets the
 * screen name under "name".
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_ScreenView : IConvertableToGAAppView {
    public readonly string screenName;

    public string eventName => "screen_view";

    public AE_ScreenView(string screenName) {
      this.screenName = screenName;
    }

    /// <summary>
    /// Returns a GAAppView, not a GAEvent, which matches the IConvertableToGAAppView contract.
    /// </summary>
    public GAAppView toGA() => new GAAppView(screenName);

    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("name", screenName.firebaseParam());
  }
}
