/*
 * Describes the result of redeeming a code as one analytics event, in two forms: a GA event and a
 * Firebase parameter map. An empty failure means success, and a present failure holds the error
 * message.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_BatchRedeem : IConvertableToGAEvent {
    public readonly string code;
    public readonly Option<string> failure;

    public string eventName => "batch_redeem";

    public AE_BatchRedeem(string code, Option<string> failure) {
      this.code = code;
      this.failure = failure;
    }

    /// <summary>
    /// The label is "success" with the code as the value, or "error" with the message cut to 500
    /// characters as the value.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, failure.fold("success", "error"),
      failure.fold(code, msg => msg.trimTo(500))
    );

    /// <summary>
    /// The code goes in with Trim.None, and the failure message, if any, goes in with Trim.Left.
    /// </summary>
    public System.Collections.Generic.IDictionary<string,OneOf<string,long,double>> firebaseParams() => 
      FirebaseEvent.createEmptyParams().
        addAnd("code", code.firebaseParam(FirebaseEvent.Trim.None)).
        addOptAnd("failure", failure.map(f => f.firebaseParam(FirebaseEvent.Trim.Left)));
  }
}
