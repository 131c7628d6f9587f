/*
 * Stands in for the ads interface without reaching any ad network: each action method writes a
 * debug log line and returns a fixed result. Interstitial and offerwall futures are already
 * completed with no value, and incentivized calls return no future at all. The reactive values
 * start false or empty, and nothing here changes them; suicide only sets the suicided flag.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class LorvarelAdsLoggerImpl : LORVARELAds {
    public Future<Option<AdNetwork>> showInterstitial() {
      Log.rdebug("Showing interstitial");
      return Future.successful(F.none<AdNetwork>());
    }

    public IRxVal<bool> interstitialLoading { get; } =
      RxRef.a(false);

    public IRxVal<bool> incentivizedAdAvailable { get; } = RxRef.a(false);

    public Option<Future<bool>> showIncentivized() {
      Log.rdebug("Showing Incentivized View");
      return F.none<Future<bool>>();
    }

    public Option<Future<bool>> showIncentivized(AdNetwork network) {
      // The isDebug check skips building the interpolated name string when debug logging is off.
      if (Log.isDebug) Log.rdebug($"Showing Incentivized View using : {AdNetworkNames.name(network)}");
      return F.none<Future<bool>>();
    }

    public IRxVal<Option<AdNetwork>> bannerShowing { get; } = RxRef.a(Option<AdNetwork>.None);

    public Future<Option<LorvarelOfferwall>> offerwall { get; } =
      Future.successful(F.none<LorvarelOfferwall>());

    /// <summary>
    /// Reports success to callers, yet bannerShowing is not updated here.
    /// </summary>
    public bool showBanner() {
      Log.rdebug("Showing banner");
      return true;
    }

    public void hideBanner() {
      Log.rdebug("Hiding banner");
    }

    public bool networkInitialized(AdNetwork network) {
      if (Log.isDebug) Log.rdebug($"Initializing network : {AdNetworkNames.name(network)}");
      return true;
    }

    public void suicide() {
      if (Log.isDebug) Log.rdebug("ADS Suiciding");
      // Nothing here resets the flag, so after one call suicided stays true.
      suicided = true;
    }

    public bool suicided { get; private set; }

    public AdNetworkSignals signals => AdNetworkSignals.empty;
  }
}
