/*
 * Records that the game itself handled the offerwall fallback show, along with which ad network
 * was involved and whether it was ready. Both payloads are built on demand from two readonly
 * fields, so one instance can be sent to GA and to Firebase in either order.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  /// <summary>
  /// Emitted when the game handled LORVARELAds Offerwall fallback show.
  /// </summary>
  public class AE_LORVARELAds_Offerwall_GameHandledShow : IConvertableToGAEvent, IFirebaseEvent {
    public string eventName => "tlpads_offerwall_game_handled_show";
    public readonly AdNetwork network;
    public readonly bool isReady;

    public AE_LORVARELAds_Offerwall_GameHandledShow(AdNetwork network, bool isReady) {
      this.network = network;
      this.isReady = isReady;
    }

    /// <summary>
    /// The flag becomes a readable label: for example, false gives "not-ready".
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(
        eventName,
        action: AdNetworkNames.name(network),
        label: isReady ? "ready" : "not-ready"
      );

    /// <summary>
    /// Firebase gets the flag through bool.ToString, so it reads "True" or "False" rather than the
    /// GA wording.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("network", AdNetworkNames.name(network).firebaseParam(FirebaseEvent.Trim.None))
      .addAnd("ready", isReady.ToString().firebaseParam(FirebaseEvent.Trim.None));
  }
}
