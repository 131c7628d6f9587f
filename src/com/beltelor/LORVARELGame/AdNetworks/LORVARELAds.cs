using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>The game's ads: banners, interstitials, rewarded videos and the offerwall.</summary>
  public interface LORVARELAds {
    /// <summary>Completes with the network that showed an interstitial, or None if none could.</summary>
    Future<Option<AdNetwork>> showInterstitial();
    /// <summary>True while an interstitial is being looked for.</summary>
    IRxVal<bool> interstitialLoading { get; }

    IRxVal<bool> incentivizedAdAvailable { get; }
    /// <summary>None if no rewarded video is ready; else completes with whether the reward was earned.</summary>
    Option<Future<bool>> showIncentivized();

    /// <summary>The network whose banner shows, if one does.</summary>
    IRxVal<Option<AdNetwork>> bannerShowing { get; }
    /// <summary>Returns whether a banner shows now.</summary>
    bool showBanner();
    void hideBanner();

    Future<Option<LorvarelOfferwall>> offerwall { get; }

    bool networkInitialized(AdNetwork network);

    /// <summary>Stops every ad for good, as once the no-ads product is bought.</summary>
    void suicide();
    bool suicided { get; }

    /// <summary>What the networks ask of the game while their ads are up.</summary>
    AdNetworkSignals signals { get; }
  }
}
