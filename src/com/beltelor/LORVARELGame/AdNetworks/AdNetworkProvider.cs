/*
 * Turns a per-network factory into a provider of ad builders. A factory checks the running
 * platform, runs the network's init once, and wraps each builder it was given around the init
 * data, so callers can build banners, interstitials, rewarded videos or an offerwall without
 * seeing that data. A builder left null becomes None on the provider, which lets the mediator skip
 * a format the network lacks.
 */
using System.Linq;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// One network whose SDK is set up: the builders of the ad formats it offers.
  /// </summary>
  public class AdNetworkProvider {
    public readonly AdNetworkSignals signals;
    /// <summary>
    /// The banner builder takes the banner type from the config; the other builders take nothing.
    /// </summary>
    public readonly Option<Fn<BannerCfg.Type, BannerFns>> createBannerFns;
    public readonly Option<Fn<InterstitialFns>> createInterstitialFns;
    public readonly Option<Fn<IncentivizedFns>> createIncentivizedFns;
    public readonly Option<Fn<LorvarelOfferwall>> createOfferwall;

    /// <summary>
    /// Private: providers are made only by Factory.create.
    /// </summary>
    AdNetworkProvider(
      AdNetworkSignals signals,
      Option<Fn<BannerCfg.Type, BannerFns>> createBannerFns, Option<Fn<InterstitialFns>> createInterstitialFns,
      Option<Fn<IncentivizedFns>> createIncentivizedFns, Option<Fn<LorvarelOfferwall>> createOfferwall
    ) {
      this.signals = signals;
      this.createBannerFns = createBannerFns;
      this.createInterstitialFns = createInterstitialFns;
      this.createIncentivizedFns = createIncentivizedFns;
      this.createOfferwall = createOfferwall;
    }

    /// <summary>
    /// Wraps the config handed to every network's init.
    /// </summary>
    public struct FactoryInitData {
      public readonly LORVARELConfig cfg;
      public FactoryInitData(LORVARELConfig cfg) { this.cfg = cfg; }
    }

    /// <summary>What a network's init gives back: the data its builders take, and its signals.</summary>
    public struct InitResult<A> {
      public readonly A data;
      public readonly AdNetworkSignals signals;

      public InitResult(A data, AdNetworkSignals signals) {
        this.data = data;
        this.signals = signals;
      }
    }

    public interface IFactory {
      AdNetwork network { get; }
      /// <summary>Sets the SDK up; None where the network does not run on this platform.</summary>
      Option<AdNetworkProvider> create(FactoryInitData initData);
    }

    public class Factory<Data> : IFactory {
      public AdNetwork network { get; }
      readonly RuntimePlatform[] platforms;
      /// <summary>
      /// Called once per create, before any builder.
      /// </summary>
      readonly Fn<FactoryInitData, InitResult<Data>> init;
      readonly Fn<Data, BannerCfg.Type, BannerFns> createBannerFns;
      readonly Fn<Data, InterstitialFns> createInterstitialFns;
      readonly Fn<Data, IncentivizedFns> createIncentivizedFns;
      readonly Fn<Data, LorvarelOfferwall> createOfferwall;

      public Factory(
        AdNetwork network, RuntimePlatform[] platforms, Fn<FactoryInitData, InitResult<Data>> init,
        Fn<Data, BannerCfg.Type, BannerFns> createBannerFns = null,
        Fn<Data, InterstitialFns> createInterstitialFns = null,
        Fn<Data, IncentivizedFns> createIncentivizedFns = null,
        Fn<Data, LorvarelOfferwall> createOfferwall = null
      ) {
        this.network = network;
        this.platforms = platforms;
        this.init = init;
        this.createBannerFns = createBannerFns;
        this.createInterstitialFns = createInterstitialFns;
        this.createIncentivizedFns = createIncentivizedFns;
        this.createOfferwall = createOfferwall;
      }

      public Option<AdNetworkProvider> create(FactoryInitData initData) {
        // On a platform not in the list, init is never called and no provider is made.
        if (!platforms.Contains(Application.platform)) return F.none<AdNetworkProvider>();
        // Init runs here, so a network's SDK is set up when the provider is created, not when an
        // ad is first built.
        var res = init(initData);
        var data = res.data;
        // Every builder closes over the same data. Each call of a returned function calls the
        // builder again and makes a new set of functions.
        return F.some(new AdNetworkProvider(
          res.signals,
          F.opt(createBannerFns).map(f => (Fn<BannerCfg.Type, BannerFns>) (type => f(data, type))),
          F.opt(createInterstitialFns).map(f => (Fn<InterstitialFns>) (() => f(data))),
          F.opt(createIncentivizedFns).map(f => (Fn<IncentivizedFns>) (() => f(data))),
          F.opt(createOfferwall).map(f => (Fn<LorvarelOfferwall>) (() => f(data)))
        ));
      }
    }
  }
}
