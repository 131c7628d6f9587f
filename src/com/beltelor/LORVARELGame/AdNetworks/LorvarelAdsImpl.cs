/*
 * Ad mediator. At construction it asks the factory of every network named anywhere in the config
 * to init, then builds each format's list of network functions in config order. Interstitials are
 * tried one network after another until one shows. Banners go to the first network whose banner
 * shows, and the one shown before is hidden. Rewarded videos use the first network that has one
 * available, and the offerwall comes from the first offerwall network.
 */
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// The mediator: sets up the networks that the config names and shows each kind of ad through the
  /// first of its networks that has one. Once it has killed itself (the no-ads product is bought)
  /// it shows no banners, interstitials or offerwall; rewarded videos, which the player asks for,
  /// stay.
  /// </summary>
  public class LorvarelAdsImpl : LORVARELAds {
    /// <summary>
    /// Keyed by each factory's network; two factories with the same network would make
    /// ToImmutableDictionary throw.
    /// </summary>
    static readonly ImmutableDictionary<AdNetwork, AdNetworkProvider.IFactory> factories = new AdNetworkProvider.IFactory[] {
      AdBuddizAdNet.factory, AdColonyAdNet.factory, AdMobAdNet.factory, AppLovinAdNet.factory, Bee7AdNet.factory,
      InneractiveAdNet.factory, KidozAdNet.factory, SuperAwesomeAdNet.factory, SuperAwesomeVideoAdNet.factory,
      SupersonicAdNet.factory
    }.ToImmutableDictionary(f => f.network);

    readonly LORVARELAnalytics analytics;
    readonly ImmutableDictionary<AdNetwork, AdNetworkProvider> providers;
    readonly ImmutableArray<BannerFns> banners;
    readonly ImmutableArray<InterstitialFns> interstitials;
    readonly ImmutableArray<IncentivizedFns> incentivized;
    readonly IRxRef<bool> _interstitialLoading = RxRef.a(false);
    readonly IRxRef<Option<AdNetwork>> _bannerShowing = RxRef.a(F.none<AdNetwork>());
    /// <summary>
    /// The last banner result reported, kept so the same result is not reported twice in a row.
    /// </summary>
    Option<AE_LORVARELAds_TryShowAd> lastBannerEvent = F.none<AE_LORVARELAds_TryShowAd>();

    public IRxVal<bool> interstitialLoading => _interstitialLoading;
    public IRxVal<Option<AdNetwork>> bannerShowing => _bannerShowing;
    public IRxVal<bool> incentivizedAdAvailable { get; }
    public Future<Option<LorvarelOfferwall>> offerwall { get; }
    public AdNetworkSignals signals { get; }
    public bool suicided { get; private set; }

    public LorvarelAdsImpl(LORVARELConfig cfg, LORVARELAnalytics analytics, ITLPIAB iab, Option<ITiming> timing) {
      this.analytics = analytics;
      // Distinct makes a network that is named for several formats init only once.
      var named = cfg.banner.networks.Concat(cfg.interstitialNetworks).Concat(cfg.incentivizedNetworks)
        .Concat(cfg.offerwallNetworks).Distinct();
      var created = ImmutableDictionary.CreateBuilder<AdNetwork, AdNetworkProvider>();
      foreach (var network in named) {
        foreach (var t in timing) t.openScope(network.ToString());
        // create yields a provider only on a supported platform. Otherwise the network is left out
        // of providers and no init event is reported.
        foreach (var provider in factories[network].create(new AdNetworkProvider.FactoryInitData(cfg))) {
          created[network] = provider;
          analytics.report(new AE_LORVARELAds_AdNetworkInit(network));
        }
        foreach (var t in timing) t.closeScope();
      }
      providers = created.ToImmutable();

      // build keeps config order and drops networks that have no provider or don't offer that
      // format.
      banners = build(cfg.banner.networks, p => p.createBannerFns.map(f => f(cfg.banner.type)));
      interstitials = build(cfg.interstitialNetworks, p => p.createInterstitialFns.map(f => f()));
      incentivized = build(cfg.incentivizedNetworks, p => p.createIncentivizedFns.map(f => f()));
      // Only the first network that yields an offerwall is used; when none does, the
      // already-completed future holds None.
      offerwall = Future.successful(build(cfg.offerwallNetworks, p => p.createOfferwall.map(f => reporting(f())))
        .Select(x => F.some(x)).FirstOrDefault());
      incentivizedAdAvailable = incentivized.Select(i => i.available).anyOf(true);
      signals = providers.Values.Select(p => p.signals).ToImmutableArray().fold();

      // Each interstitial is refreshed at startup and again after every show attempt.
      foreach (var i in interstitials) i.refresh();
      // A no-ads purchase calls suicide, which hides any banner and stops further banners and
      // interstitials.
      cfg.iapData.noAdsPurchased(iab).subscribe(purchased => { if (purchased) suicide(); });
    }

    /// <summary>
    /// Example: for networks [A, B, C] where only A and C were created and only C offers the
    /// format, the result holds just C's functions.
    /// </summary>
    ImmutableArray<A> build<A>(ImmutableArray<AdNetwork> networks, Fn<AdNetworkProvider, Option<A>> create) =>
      networks
        .Select(n => providers.get(n).flatMap(create))
        .Where(a => a.isSome).Select(a => a.get).ToImmutableArray();

    /// <summary>
    /// The offerwall, reporting each time the SDK's own is turned on or off; the game's offerwall
    /// button reports its clicks itself.
    /// </summary>
    LorvarelOfferwall reporting(LorvarelOfferwall offerwall) => new LorvarelOfferwall(offerwall.fns.fold(
      Either<GameHandledOfferwallFns, SdkHandledOfferwallFns>.Left,
      s => Either<GameHandledOfferwallFns, SdkHandledOfferwallFns>.Right(new SdkHandledOfferwallFns(s.network, () => {
        // The event is reported before the SDK call, so it is recorded even if the call fails.
        analytics.report(new AE_LORVARELAds_Offerwall_SDKHandled(s.network, AE_LORVARELAds_Offerwall_SDKHandled.Action.Enable));
        s.enable();
      }, () => {
        analytics.report(new AE_LORVARELAds_Offerwall_SDKHandled(s.network, AE_LORVARELAds_Offerwall_SDKHandled.Action.Disable));
        s.disable();
      }))
    ));

    /// <summary>Asks the networks in turn until one shows an interstitial.</summary>
    public Future<Option<AdNetwork>> showInterstitial() {
      // After suicide, nothing is shown and no event is reported.
      if (suicided) return Future.successful(F.none<AdNetwork>());
      _interstitialLoading.value = true;
      var shown = showInterstitialFrom(0);
      // Runs once the chain ends, whether or not an ad showed: clears the loading flag, reports
      // which network showed (if any), and refreshes every interstitial.
      shown.onComplete(network => {
        _interstitialLoading.value = false;
        analytics.report(new AE_LORVARELAds_TryShowAd(AdFormat.Interstitial, network));
        foreach (var i in interstitials) i.refresh();
      });
      return shown;
    }

    /// <summary>
    /// Example with three networks where the first fails and the second shows: from 0 the false
    /// result leads to 1, which returns Some of the second network, and the third is never asked.
    /// </summary>
    Future<Option<AdNetwork>> showInterstitialFrom(int idx) =>
      idx >= interstitials.Length
        ? Future.successful(F.none<AdNetwork>())
        : interstitials[idx].show().flatMap(shown =>
          shown ? Future.successful(F.some(interstitials[idx].network)) : showInterstitialFrom(idx + 1)
        );

    public Option<Future<bool>> showIncentivized() {
      // Checks availability at this moment. With no available network it reports None and returns
      // None.
      var fns = incentivized.Where(i => i.available.value).Select(x => F.some(x)).FirstOrDefault();
      analytics.report(new AE_LORVARELAds_TryShowAd(AdFormat.Incentivized, fns.map(i => i.network)));
      return fns.map(i => i.show());
    }

    /// <summary>Shows the banner of the first network that has one, hiding another network's.</summary>
    public bool showBanner() {
      if (suicided) return false;
      // LINQ runs lazily here, so showBanner is called on the networks in order only until one
      // returns true; later networks are not asked.
      var shown = banners.Where(b => b.showBanner()).Select(x => F.some(x)).FirstOrDefault();
      // Hides the previous network's banner only if a different network, or none, shows now.
      foreach (var old in _bannerShowing.value) if (!shown.exists(b => b.network == old)) hide(old);
      _bannerShowing.value = shown.map(b => b.network);
      var e = new AE_LORVARELAds_TryShowAd(AdFormat.Banner, _bannerShowing.value);
      // Repeated calls with the same outcome are reported once; a new event is reported only when
      // it is not == the last one.
      if (!lastBannerEvent.exists(last => last == e)) analytics.report(e);
      lastBannerEvent = F.some(e);
      return shown.isSome;
    }

    public void hideBanner() {
      foreach (var network in _bannerShowing.value) hide(network);
      _bannerShowing.value = F.none<AdNetwork>();
    }

    void hide(AdNetwork network) {
      foreach (var b in banners) if (b.network == network) b.hideBanner();
    }

    /// <summary>
    /// True only for networks whose factory made a provider on this platform.
    /// </summary>
    public bool networkInitialized(AdNetwork network) => providers.ContainsKey(network);

    public void suicide() {
      hideBanner();
      suicided = true;
    }
  }
}
