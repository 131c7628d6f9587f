/*
 * Describes the result of a restore as a GA event or a Firebase parameter map, where an empty
 * failure means success. Unlike the redeem event it carries no code.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using OneOf = com.beltelor.LORVARELLib.Functional.OneOf<string,long,double>;

namespace Assets.Code.Init {
  public class AE_BatchRestore : IConvertableToGAEvent {
    public readonly Option<string> failure;

    public string eventName => "batch_restore";

    public AE_BatchRestore(Option<string> failure) {
      this.failure = failure;
    }
    
    /// <summary>
    /// On success the value is null, since there is no code to report. On error it is the message
    /// cut to 500 characters.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, failure.fold("success", "error"),
      failure.fold((string)null, msg => msg.trimTo(500))
    );

    public System.Collections.Generic.IDictionary<string,OneOf> firebaseParams() => 
      FirebaseEvent.createEmptyParams().
        addOptAnd("failure", failure.map(f => f.firebaseParam(FirebaseEvent.Trim.Left)));
  }
}
