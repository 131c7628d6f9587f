/*
 * Records an offerwall enable or disable carried out by the SDK for one ad network. It keeps the
 * network and the Action as readonly fields and turns them into a GA or Firebase payload on
 * request.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  /// <summary>
  /// Emitted when the SDK handled enabling or disabling the LORVARELAds Offerwall.
  /// </summary>
  public class AE_LORVARELAds_Offerwall_SDKHandled : IConvertableToGAEvent, IFirebaseEvent {
    public string eventName => "tlpads_offerwall_sdk_handled";
    public readonly AdNetwork network;
    public readonly Action action;

    /// <summary>
    /// Member names are sent as text by ToString, so renaming Enable or Disable changes the emitted
    /// values.
    /// </summary>
    public enum Action { Enable, Disable }

    public AE_LORVARELAds_Offerwall_SDKHandled(AdNetwork network, Action action) {
      this.network = network;
      this.action = action;
    }

    public GAEvent toGA() =>
      new GAEvent(eventName, action: action.ToString(), label: AdNetworkNames.name(network));

    /// <summary>
    /// Firebase receives the same two values under separate "network" and "action" keys.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("network", AdNetworkNames.name(network).firebaseParam(FirebaseEvent.Trim.None))
      .addAnd("action", action.ToString().firebaseParam(FirebaseEvent.Trim.None));
  }
}
