/*
 * Builds the AppLovin ad provider for Android. A one-time setup creates the SDK and a persistent
 * callbacks object. Later builders turn the shared FactoryData into banner, interstitial and
 * incentivized function sets. Banner calls map the banner type to a fixed SDK position before
 * showing. Interstitials are shown only when already preloaded, then preloaded again. Incentivized
 * ads track loaded state through the callbacks' load events and resolve a future from the reward
 * events. Setup also adds SDK test actions to the debug console each time it opens.
 */
using System;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;
using static com.beltelor.LORVARELLib.Functional.F;
using static com.beltelor.LORVARELGame.LORVARELGame;
using static com.beltelor.LORVARELGame.AdNetworks.AdNetworkProviderHelpers;

namespace com.beltelor.LORVARELGame.AdNetworks {
  internal class AppLovinAdNet : AdNetworkProviderHelpers {
    private const AdNetwork NETWORK = AdNetwork.AppLovin;

    /// <summary>
    /// The arguments are, in order: the network, the supported platforms, the setup, then the
    /// banner, interstitial and incentivized builders. The last slot, which Bee7AdNet fills with
    /// its offerwall, is null here.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<FactoryData>(
      AdNetwork.AppLovin, new[] { RuntimePlatform.Android }, 
      initData => {
        var cfg = initData.cfg;
        var appLovin = AppLovin.getDefaultPlugin();
        var g = new GameObject("applovin callbacks");
        var callbacks = g.AddComponent<AppLovinCallbacks>();
        // The SDK is given the callbacks object's name so its events reach the AppLovinCallbacks
        // component on it. Keeping that object across scene loads keeps the target alive.
        appLovin.setAdListener(g.name);
        Object.DontDestroyOnLoad(g);

        if (adNetworkLogging.value) {
          callbacks.eventReceived += logger<string>(NETWORK, nameof(callbacks.eventReceived));
        }
        
        // The SDK key has to be set before initializeSdk is called.
        appLovin.setSdkKey(cfg.appLovin.sdkKey);
        appLovin.initializeSdk();

        // Runs on every console show and registers each AppLovin test action against the SDK
        // instance created above.
        DConsole.instance.onShow += dc => {
          var dcr = dc.registrarFor(AdNetwork.AppLovin.ToString());
          foreach (var type in bannerTypes)
            dcr.register($"Show {type} Banner", () => {
              var pos = getBannerPosition(type);
              appLovin.setAdPosition(pos.horizontal, pos.vertical);
              appLovin.showAd();
            });
          dcr.register("Hide banner", appLovin.hideAd);
          dcr.register("Preload interstitial", appLovin.preloadInterstitial);
          dcr.register("Interstitial loaded?", appLovin.hasPreloadedInterstitial);
          dcr.register("Show Interstitial", () => appLovin.showInterstitial());
          
          dcr.register("Load Incentivized", appLovin.loadIncentInterstitial);
          dcr.register("Has Incentivized?", appLovin.isIncentInterstitialReady);
          dcr.register("Show Incentivized", () => appLovin.showIncentInterstitial());
        };

        // Everything the later builders need is bundled here, so every builder shares this one SDK
        // and callbacks instance.
        return createData(new FactoryData(appLovin, callbacks));
      },
      (data, type) => {
        var sdk = data.sdk;
        return new BannerFns(
          AdNetwork.AppLovin, 
          new ShowBannerFn(() => {
            var pos = getBannerPosition(type);
            if (Log.isDebug) Log.rdebug($"Showing applovin banner [position:{pos}]");
            sdk.setAdPosition(pos.horizontal, pos.vertical);
            sdk.showAd();
            return true;
          }),
          new HideBannerFn(sdk.hideAd)
        );
      },
      data => {
        var sdk = data.sdk;
        return new InterstitialFns(
          AdNetwork.AppLovin, 
          new RefreshInterstitialFn(() => {
            Log.rdebug("Requesting applovin interstitial.");
            sdk.preloadInterstitial();
          }),
          new ShowInterstitialFn(() => {
            // When nothing is preloaded this returns false without requesting a load. After a
            // show, the next interstitial is requested at once so a later call can succeed.
            if (sdk.hasPreloadedInterstitial()) {
              sdk.showInterstitial();
              sdk.preloadInterstitial();
              return Future.successful(true);
            }
            else return Future.successful(false);
          })
        );
      },
      data => {
        var sdk = data.sdk;
        // Holds the result of the most recent rewarded load event: true on success, false on
        // failure. The first load starts right after this subscription, so its result is not
        // missed.
        var hasAd = RxRef.a(false);
        data.callbacks.onRewardedLoad += success => hasAd.value = success;
        sdk.loadIncentInterstitial();
        return new IncentivizedFns(
          AdNetwork.AppLovin, hasAd, new InternalShowIncentivizedFn(() => {
            // Once the future completes, whatever the outcome, another incentivized ad is
            // requested, and its load event updates hasAd.
            return
              Future.a<bool>(promise => {
                // Declared null first so both handlers can refer to it. It is assigned before any
                // handler is subscribed, so it is always set by the time one runs.
                Action unsubscribe = null;
                // Approval completes the future with true; rejection, timeout or an early close
                // complete it with false, and tryComplete keeps only the first result. Every
                // handler removes all four subscriptions, so a later show never completes an older
                // promise.
                Action rewardSuccess = () => { promise.tryComplete(true);  unsubscribe(); };
                Action rewardFailure = () => { promise.tryComplete(false); unsubscribe(); };
                unsubscribe = () => {
                  data.callbacks.onRewardApproved -= rewardSuccess;
                  data.callbacks.onRewardRejected -= rewardFailure;
                  data.callbacks.onRewardTimeout -= rewardFailure;
                  data.callbacks.onUserClosedEarly -= rewardFailure;
                };
                
                data.callbacks.onRewardApproved += rewardSuccess;
                data.callbacks.onRewardRejected += rewardFailure;
                data.callbacks.onRewardTimeout += rewardFailure;
                data.callbacks.onUserClosedEarly += rewardFailure;

                // The shown ad is used up; the next load result sets the flag again.
                hasAd.value = false;
                sdk.showIncentInterstitial();
              })
              .tap(f => f.onComplete(_ => sdk.loadIncentInterstitial()));
          })
        );
      },
      null
    );

    private struct BannerPosition {
      public readonly float horizontal;
      public readonly float vertical;

      public BannerPosition(float horizontal, float vertical) {
        this.horizontal = horizontal;
        this.vertical = vertical;
      }

      public override string ToString() => $"BannerPosition[horizontal: {horizontal}, vertical: {vertical}]";
    }

    /// <summary>
    /// Top and Bottom share the same horizontal value and differ only in vertical. Any other type
    /// throws, including from the debug console entries built over bannerTypes.
    /// </summary>
    private static BannerPosition getBannerPosition(BannerCfg.Type type) {
      if (type == BannerCfg.Type.Top) return new BannerPosition(-10000, -40000);
      else if (type == BannerCfg.Type.Bottom) return new BannerPosition(-10000, -50000);
      else throw new IllegalStateException($"Unknown banner type: {type}");
    }

    private struct FactoryData {
      public readonly AppLovin sdk;
      public readonly AppLovinCallbacks callbacks;

      public FactoryData(
        AppLovin sdk, AppLovinCallbacks callbacks
      ) {
        this.sdk = sdk;
        this.callbacks = callbacks;
      }
    }
  }
}
