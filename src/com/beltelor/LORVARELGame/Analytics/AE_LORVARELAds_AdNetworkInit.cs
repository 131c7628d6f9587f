/*
 * Describes the analytics event raised when an ad network has been initialized. It holds one
 * network and turns it into a Google Analytics event through toGA, or into a Firebase parameter
 * map through firebaseParams, both under the fixed event name.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  /// <summary>
  /// Emitted by LORVARELAds when an ad network was initialized.
  /// </summary>
  public class AE_LORVARELAds_AdNetworkInit : IConvertableToGAEvent, IFirebaseEvent {
    public string eventName => "tlpads_ad_network_init";
    public readonly AdNetwork network;

    public AE_LORVARELAds_AdNetworkInit(AdNetwork network) {
      this.network = network;
    }

    /// <summary>
    /// The network's name goes in the GA label, and no action is set.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(eventName, label: AdNetworkNames.name(network));

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd(
        "network", AdNetworkNames.name(network).firebaseParam(FirebaseEvent.Trim.None)
      );
  }
}
