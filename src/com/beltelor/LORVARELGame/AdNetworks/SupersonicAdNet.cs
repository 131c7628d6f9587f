/*
 * Sets up the Supersonic ad network on Android. A lazy step starts the agent, and one-shot
 * initializers register interstitials, rewarded video or offerwall using the app key and the
 * analytics client id. The factory's init step starts the agent, can attach loggers to the
 * Supersonic events, and wraps the config. The interstitial and incentivized builders then run
 * their initializer and return show functions. Rewarded video results come back through Supersonic
 * events, which complete a pending promise held in a local that the event handlers and the show
 * function share.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  static class SupersonicAdNetHelpers {
    /// <summary>
    /// The SupersonicEvents component is added to a new GameObject before the agent is started.
    /// </summary>
    public static readonly LORVARELLib.Functional.Lazy<Unit> startAgent = F.lazy(() => {
      if (Log.isDebug) Log.rdebug("Initializing SuperSonic AdNet");
      new UnityEngine.GameObject().AddComponent<SupersonicEvents>();

      Supersonic.Agent.start();

      return F.unit;
    });

    /// <summary>
    /// All three initializers follow the same shape: the app key and the analytics client id go to
    /// the matching Supersonic init call, and the builders below invoke them through run.
    /// </summary>
    public static readonly Once<string, Unit> initializeInterstitials = Once.from<string>().to(appKey => {
      Supersonic.Agent.initInterstitial(appKey, LORVARELGameAnalytics.clientId.value);
      return F.unit;
    });

    public static readonly Once<string, Unit> initializeRewardedVideo = Once.from<string>().to(appKey => {
      Supersonic.Agent.initRewardedVideo(appKey, LORVARELGameAnalytics.clientId.value);
      return F.unit;
    });

    public static readonly Once<string, Unit> initializeOfferwall = Once.from<string>().to(appKey => {
      Supersonic.Agent.initOfferwall(appKey, LORVARELGameAnalytics.clientId.value);
      return F.unit;
    });
  }

  /// <summary>
  /// Carries the Supersonic config as the factory data. Both builders read appKey from it, and the
  /// incentivized builder also reads incentivizedName.
  /// </summary>
  struct SupersonicFactoryData {
    public readonly SupersonicCfg cfg;

    public SupersonicFactoryData(SupersonicCfg cfg) {
      this.cfg = cfg;
    }
  }

  class SupersonicAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.Supersonic;

    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<SupersonicFactoryData>(
      AdNetwork.Supersonic, new[] { UnityEngine.RuntimePlatform.Android },
      initData => {
        var cfg = initData.cfg.supersonic;
        // Forces the agent to start before any event handlers are attached below.
        SupersonicAdNetHelpers.startAgent.getM();

        // The flag is read once here, so turning it on later attaches no loggers.
        if (LORVARELGame.adNetworkLogging.value) {
          SupersonicEvents.onRewardedVideoInitSuccessEvent += logger0(NETWORK, "onRewardedVideoInitSuccessEvent");
          SupersonicEvents.onRewardedVideoInitFailEvent += logger<SupersonicError>(NETWORK, "onRewardedVideoInitFailEvent");
          SupersonicEvents.onRewardedVideoAdOpenedEvent += logger0(NETWORK, "onRewardedVideoAdOpenedEvent");
          SupersonicEvents.onRewardedVideoAdClosedEvent += logger0(NETWORK, "onRewardedVideoAdClosedEvent");
          SupersonicEvents.onVideoStartEvent += logger0(NETWORK, "onVideoStartEvent");
          SupersonicEvents.onVideoEndEvent += logger0(NETWORK, "onVideoEndEvent");
          SupersonicEvents.onRewardedVideoAdRewardedEvent += logger<SupersonicPlacement>(NETWORK, "onRewardedVideoAdRewardedEvent");
          SupersonicEvents.onVideoAvailabilityChangedEvent += logger<bool>(NETWORK, "onVideoAvailabilityChangedEvent");
          SupersonicEvents.onInterstitialInitSuccessEvent += logger0(NETWORK, "onInterstitialInitSuccessEvent");
          SupersonicEvents.onInterstitialInitFailedEvent += logger<SupersonicError>(NETWORK, "onInterstitialInitFailedEvent");
          SupersonicEvents.onInterstitialReadyEvent += logger0(NETWORK, "onInterstitialReady");
          SupersonicEvents.onInterstitialShowSuccessEvent += logger0(NETWORK, "onInterstitialShowSuccessEvent");
          SupersonicEvents.onInterstitialShowFailedEvent += logger<SupersonicError>(NETWORK, "onInterstitialShowFailedEvent");
          SupersonicEvents.onInterstitialClickEvent += logger0(NETWORK, "onInterstitialClickEvent");
          SupersonicEvents.onInterstitialCloseEvent += logger0(NETWORK, "onInterstitialCloseEvent");
          SupersonicEvents.onOfferwallInitSuccessEvent += logger0(NETWORK, "onOfferwallInitSuccessEvent");
          SupersonicEvents.onOfferwallInitFailEvent += logger<SupersonicError>(NETWORK, "onOfferwallInitFailEvent");
          SupersonicEvents.onOfferwallOpenedEvent += logger0(NETWORK, "onOfferwallOpenedEvent");
          SupersonicEvents.onOfferwallShowFailEvent += logger<SupersonicError>(NETWORK, "onOfferwallShowFailEvent");
          SupersonicEvents.onOfferwallClosedEvent += logger0(NETWORK, "onOfferwallClosedEvent");
          SupersonicEvents.onGetOfferwallCreditsFailEvent += logger<SupersonicError>(NETWORK, "onGetOfferwallCreditsFailEvent");
          SupersonicEvents.onOfferwallAdCreditedEvent += logger<Dictionary<string, object>>(NETWORK, "onOfferwallAdCreditedEvent");
        }

        DConsole.instance.onShow += _ => {
          #warning No console logging on prod
          #pragma warning disable 162
        };

        return createData(new SupersonicFactoryData(cfg));
      },
      createInterstitialFns: data => {
        SupersonicAdNetHelpers.initializeInterstitials.run(data.cfg.appKey);

        return new InterstitialFns(
          NETWORK,
          refresh: () => {
          },
          show: () => {
            // Resolves at once: true means showInterstitial was called, false means no
            // interstitial was ready. It does not wait for the ad to close.
            if (Supersonic.Agent.isInterstitialReady()) {
              Supersonic.Agent.showInterstitial();
              return Future.successful(true);
            }
            else return Future.successful(false);
          }
        );
      },
      createIncentivizedFns: data => {
        SupersonicAdNetHelpers.initializeRewardedVideo.run(data.cfg.appKey);
        // hasAd starts false and then follows every availability change Supersonic reports, so it
        // stays false until the first such event arrives.
        var hasAd = RxRef.a(false);
        SupersonicEvents.onVideoAvailabilityChangedEvent += available => hasAd.value = available;

        // Holds the promise of the video now on screen; only one is held, so a later show ends
        // an earlier one still pending with false.
        Option<Promise<bool>> incentivizedVideoWatched = F.none<Promise<bool>>();
        // The events carry no link to a particular request, so the single held promise stands for
        // whichever show is current.
        SupersonicEvents.onRewardedVideoAdRewardedEvent += placement => {
          // Completes with true on a reward; closing without a reward completes it with false
          // below.
          foreach (var promise in incentivizedVideoWatched) {
            promise.complete(true);
          }
          // If the close event comes after the reward, it finds the slot empty and leaves the true
          // result in place.
          incentivizedVideoWatched = F.none<Promise<bool>>();
        };
        SupersonicEvents.onRewardedVideoAdClosedEvent += () => {
          foreach (var promise in incentivizedVideoWatched) promise.complete(false);
          incentivizedVideoWatched = F.none<Promise<bool>>();
        };

        return new IncentivizedFns(
          AdNetwork.Supersonic, hasAd,
          () => {
            // Asks the agent directly rather than reading hasAd. When no video is available, it
            // returns a future already completed with false.
            if (Supersonic.Agent.isRewardedVideoAvailable()) {
              // The future completes only when a reward or close event completes p. For example,
              // show followed by a reward gives true; show followed by a close with no reward
              // gives false.
              return Future<bool>.async(p => {
                foreach (var pending in incentivizedVideoWatched) pending.complete(false);
                incentivizedVideoWatched = F.some(p);
                // p is stored before the video is shown, so an event fired during this call
                // already finds it.
                Supersonic.Agent.showRewardedVideo(data.cfg.incentivizedName);
              });
            }
            else return Future.successful(false);
          }
        );
      }
    );
  }
}
