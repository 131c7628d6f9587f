/*
 * Sets up the AdBuddiz ad network for Android through a factory that runs an init step and then
 * builds interstitial and rewarded-video functions. The init step can subscribe logging to the
 * SDK's events, sets the log level and the publisher key, and adds debug console actions. The
 * interstitial side caches ads and shows one only when the SDK says one is ready. The rewarded
 * side keeps a reactive flag for a fetched video and one shared pending promise. The SDK's fail,
 * complete and not-complete events resolve that promise, and the complete and not-complete events
 * then fetch the next video.
 */
using System;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class AdBuddizAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.AdBuddiz;

    public static readonly AdNetworkProvider.Factory<Unit> factory = new AdNetworkProvider.Factory<Unit>(
      AdNetwork.AdBuddiz, new [] { RuntimePlatform.Android },
      delegate(AdNetworkProvider.FactoryInitData initData) {
        var cfg = initData.cfg;
        // The flag is read once at init, so switching it later neither adds nor removes these
        // handlers.
        if (LORVARELGame.adNetworkLogging.value) {
          AdBuddizManager.didCacheAd += () => log0(AdNetwork.AdBuddiz, "didCacheAd");
          AdBuddizManager.didClick += () => log0(AdNetwork.AdBuddiz, "didClick");
          AdBuddizManager.didFailToShowAd += err => log(AdNetwork.AdBuddiz, "didFailToShowAd", err);
          AdBuddizManager.didHideAd += () => log0(AdNetwork.AdBuddiz, "didHideAd");
          AdBuddizManager.didShowAd += () => log0(AdNetwork.AdBuddiz, "didShowAd");

          const string ctx = "AdBuddizRewardedVideoManager";
          AdBuddizRewardedVideoManager.didFetch += () => log0(AdNetwork.AdBuddiz, ctx + ".didFetch");
          AdBuddizRewardedVideoManager.didFail += err => log(AdNetwork.AdBuddiz, ctx + ".didFail", err); 
          AdBuddizRewardedVideoManager.didComplete += () => log0(AdNetwork.AdBuddiz, ctx + ".didComplete");
          AdBuddizRewardedVideoManager.didNotComplete += () => log0(AdNetwork.AdBuddiz, ctx + ".didNotComplete");
        }

        AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.INFO);
        // The same publisher key is passed to both the Android and iOS setters.
        AdBuddizBinding.SetAndroidPublisherKey(cfg.adBuddiz.publisherKey);
        AdBuddizBinding.SetIOSPublisherKey(cfg.adBuddiz.publisherKey);

        // This handler runs on every console show, so the actions below are registered then and
        // not at init.
        DConsole.instance.onShow += dc => {
          var reg = dc.registrarFor(AdNetwork.AdBuddiz.ToString());
          reg.register("Test Mode On", AdBuddizBinding.SetTestModeActive);
          // The foreach variable is fresh on each pass, so each registered action sets its own
          // level rather than the last one.
          foreach (var level in new [] {
            AdBuddizBinding.ABLogLevel.DEBUG, AdBuddizBinding.ABLogLevel.INFO, AdBuddizBinding.ABLogLevel.ERROR
          }) reg.register("Log Level=" + level, () => AdBuddizBinding.SetLogLevel(level));

          reg.register("Has Interstitial?", AdBuddizBinding.IsReadyToShowAd);
          reg.register("Show Interstitial", AdBuddizBinding.ShowAd);

          reg.register("Fetch Rewarded", AdBuddizBinding.RewardedVideo.Fetch);
          reg.register("Has Rewarded?", AdBuddizBinding.RewardedVideo.IsReadyToShow);
          reg.register("Show Rewarded", AdBuddizBinding.RewardedVideo.Show);
        };

        return createData(F.unit);
      }, null,
      delegate(Unit _) {
        // Caching starts as soon as the interstitial functions are built, before any show is asked
        // for.
        AdBuddizBinding.CacheAds();
        return new InterstitialFns(AdNetwork.AdBuddiz,
          () => { // refresh interstitial
          },
          () => { // show interstitial
            // The future resolves at once; true only means ShowAd was called, not that the ad was
            // seen or closed.
            if (AdBuddizBinding.IsReadyToShowAd()) {
              AdBuddizBinding.ShowAd();
              return Future.successful(true);
            }
            else return Future.successful(false);
          }
        );
      },
      delegate(Unit _) {
        // Starts false, and only a didFetch event sets it to true.
        var hasAd = RxRef.a(false);
        AdBuddizRewardedVideoManager.didFetch += () => hasAd.value = true;
        // Clears the flag before fetching, so it stays false until that fetch reports didFetch.
        Action fetchAd = () => {
          hasAd.value = false;
          AdBuddizBinding.RewardedVideo.Fetch();
        };
        fetchAd();
        // Holds the promise of the latest show and is never reset to none, so later events reach
        // the same promise; tryComplete does nothing once that promise is done.
        Option<Promise<bool>> promiseOpt = F.none<Promise<bool>>();
        // A failed show ends its pending promise with false and fetches the next video; a failed
        // fetch finds no pending show.
        AdBuddizRewardedVideoManager.didFail += error => {
          foreach (var promise in promiseOpt) if (promise.tryComplete(false)) fetchAd();
        };
        AdBuddizRewardedVideoManager.didComplete += delegate {
          // A watched video resolves true, and a new fetch starts whether or not any show was
          // pending.
          foreach (var promise in promiseOpt) promise.tryComplete(true);
          fetchAd();
        };
        AdBuddizRewardedVideoManager.didNotComplete += delegate {
          foreach (var promise in promiseOpt) promise.tryComplete(false);
          fetchAd();
        };
        return new IncentivizedFns(AdNetwork.AdBuddiz,
          hasAd,
          () => Future.a<bool>(p => {
            // A new show replaces any earlier promise, so events after this point only resolve
            // this one.
            promiseOpt = F.some(p);
            // Cleared at once; the next video is fetched when this one ends, so that fetch can't
            // end this show.
            hasAd.value = false;
            AdBuddizBinding.RewardedVideo.Show();
          })
        );
      },
      null
    );
  }
}
