/*
 * Records that a link was followed, with the URL as the only data. It becomes the GA action and
 * the Firebase "url" parameter.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_LinkClicked : IConvertableToGAEvent {
    public readonly string url;

    public string eventName => "link_clicked";

    public AE_LinkClicked(string url) {
      this.url = url;
    }

    /// <summary>
    /// Only an action is given to GAEvent, so this event has no label.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, url);

    /// <summary>
    /// The URL is passed with Trim.Left rather than the default trim used elsewhere.
    /// </summary>
    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("url", url.firebaseParam(FirebaseEvent.Trim.Left));
  }
}
