/*
 * Ads implementation that does nothing and logs nothing: show calls yield empty results,
 * showBanner and networkInitialized report false, and suicided reads true from the start. The
 * reactive values are created once per instance and never change.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class LorvarelAdsNoOpImpl : LORVARELAds {
    public Future<Option<AdNetwork>> showInterstitial() =>
      Future.successful(F.none<AdNetwork>());

    public IRxVal<bool> interstitialLoading { get; } =
      RxRef.a(false);

    public IRxVal<bool> incentivizedAdAvailable { get; } =
      RxRef.a(false);

    public Option<Future<bool>> showIncentivized() => F.none<Future<bool>>();

    public Option<Future<bool>> showIncentivized(AdNetwork network) => F.none<Future<bool>>();

    public IRxVal<Option<AdNetwork>> bannerShowing { get; } =
      RxRef.a(Option<AdNetwork>.None);

    public bool showBanner() => false;

    public void hideBanner() { }

    public bool networkInitialized(AdNetwork network) => false;

    public void suicide() { }

    /// <summary>
    /// Since suicide() has no effect, this stays true before and after it is called.
    /// </summary>
    public bool suicided => true;

    public AdNetworkSignals signals => AdNetworkSignals.empty;

    /// <summary>
    /// As an expression body, each read builds a new completed future.
    /// </summary>
    public Future<Option<LorvarelOfferwall>> offerwall => Future.successful(F.none<LorvarelOfferwall>());
  }
}
