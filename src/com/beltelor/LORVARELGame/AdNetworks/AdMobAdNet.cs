/*
 * Plugs AdMob into the ad network provider factory for Android. The init function reads the AdMob
 * config, adds debug console actions that create, load, show and destroy banners and interstitials
 * by hand, and returns provider data built from that config. The banner function makes one
 * BannerView per banner type, starts loading it hidden, and lets its show function report whether
 * the ad has loaded. The interstitial function holds one ad at a time: it requests a new ad on
 * refresh only when none is held, and drops the ad once it is shown. Every request is built
 * through createRequest, which applies the optional child-directed flag.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using GoogleMobileAds.Api;
using UnityEngine;
using Log=com.beltelor.LORVARELLib.Logger.Log;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class AdMobAdNet : AdNetworkProviderHelpers {
    public static readonly AdNetworkProvider.Factory<AdmobCfg> factory = 
      new AdNetworkProvider.Factory<AdmobCfg>(
        AdNetwork.AdMob,
        new[] { RuntimePlatform.Android }, initData => {
          var cfg = initData.cfg.admob;
          // This runs on every console show, so each showing gets fresh locals: a banner or
          // interstitial created during one showing cannot be reached from the next showing's
          // actions.
          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor(AdNetwork.AdMob.ToString());
            registrar.register("Show config", () => cfg);

            // Create Banner reads bannerSize and bannerPosition when it runs, so pick them before
            // creating the banner; changing them later does not affect an existing view.
            var bannerSize = AdSize.Banner;
            foreach (var t in ImmutableList.Create(
              F.t("banner", AdSize.Banner),
              F.t("iab banner", AdSize.IABBanner),
              F.t("leaderboard", AdSize.Leaderboard),
              F.t("medium rectangle", AdSize.MediumRectangle),
              F.t("smart banner", AdSize.SmartBanner)
            )) {
              registrar.register(string.Format("banner size={0}", t._1), () => { bannerSize = t._2; });
            }

            var bannerPosition = AdPosition.Top;
            registrar.register("Banner position?", () => bannerPosition);
            foreach (var p in EnumUtils.GetValues<AdPosition>()) {
              registrar.register(string.Format("banner position={0}", p), () => bannerPosition = p);
            }

            // None leaves requests untagged, while Some(true) or Some(false) is passed on to
            // TagForChildDirectedTreatment by createRequest.
            var directedForChildren = F.none<bool>();
            registrar.register("For children?", () => directedForChildren);
            registrar.register("Clear for children", () => directedForChildren = F.none<bool>());
            foreach (var b in DConsole.bools) {
              registrar.register(
                string.Format("For children={0}", b),
                () => directedForChildren = b.some()
              );
            }

            var banner = Option<BannerView>.None;
            var hasBanner = new HasObjFn<BannerView>(() => banner);
            registrar.register(
              "Create Banner", () => banner = 
                new BannerView(cfg.bannerId, bannerSize, bannerPosition)
                  .tap(registerBannerLogging).some()
            );
            registrar.register("Load Banner", hasBanner, b => b.LoadAd(
              createRequest(directedForChildren, "banner").Build()
            ));
            registrar.register("Show Banner", hasBanner, b => b.Show());
            registrar.register("Hide Banner", hasBanner, b => b.Hide());
            // The handle is reset after Destroy so the other banner actions no longer see the
            // destroyed view through the Option.
            registrar.register("Destroy Banner", hasBanner, b => {
              b.Destroy();
              banner = Option<BannerView>.None;
            });

            var interstitial = Option<InterstitialAd>.None;
            var hasInterstitial = new HasObjFn<InterstitialAd>(() => interstitial);
            registrar.register(
              "Create Interstitial", () => interstitial =
                new InterstitialAd(cfg.interstitialId).tap(registerInterstitialLogging).some()
            );
            registrar.register(
              "Load Interstitial", hasInterstitial, i => i.LoadAd(
                createRequest(directedForChildren, "interstitial").Build()
              )
            );
            registrar.register("Has Interstitial?", hasInterstitial, i => i.IsLoaded());
            registrar.register("Show Interstitial", hasInterstitial, i => i.Show());
            // The interstitial handle is cleared the same way as the banner handle after Destroy.
            registrar.register("Destroy Interstitial", hasInterstitial, i => {
              i.Destroy();
              interstitial = Option<InterstitialAd>.None;
            });
          };

          return AdNetworkProviderHelpers.createData(cfg);
        },
        (d, type) => {
          var size = getBannerSize(type);
          var position = getBannerPosition(type);
          // This flag is shared between the load callbacks and the show function. It becomes true
          // on load and false on a failed load, so show returns false until a load has succeeded.
          var loaded = false;
          var bannerView = new BannerView(d.bannerId, size, position);
          bannerView.OnAdLoaded += (sender, args) => { loaded = true; };
          bannerView.OnAdFailedToLoad += (sender, args) => { loaded = false; };
          if (LORVARELGame.adNetworkLogging.value) registerBannerLogging(bannerView);
          bannerView.LoadAd(createRequest(d.childDirected, "banner").Build());
          // Hiding right after LoadAd keeps the banner invisible until the show function is
          // called.
          bannerView.Hide();
          return new BannerFns(
            AdNetwork.AdMob,
            () => {
              if (Log.isDebug) Log.rdebug(string.Format(
                "Showing admob banner [size:{0}] [position:{1}] [id:{2}]", size, position, d.bannerId
              ));
              if (loaded) {
                bannerView.Show();
                return true;
              } else return false;
            },
            bannerView.Hide
          );
        }, 
        d => {
          // currentAd is shared by the refresh function, the show function and the failure
          // handler. Refresh does nothing while an ad is held, even if that ad is still loading.
          var currentAd = F.none<InterstitialAd>();
          return new InterstitialFns(
            AdNetwork.AdMob,
            () => {
              if (currentAd.isEmpty) {
                if (Log.isDebug) Log.rdebug(string.Format("Requesting admob interstitial: {0}", d.interstitialId));
                var ad = new InterstitialAd(d.interstitialId);
                if (LORVARELGame.adNetworkLogging.value) registerInterstitialLogging(ad);
                // A failed ad is dropped, so the next refresh requests a new one; a shown one is
                // destroyed once closed.
                ad.OnAdFailedToLoad += (sender, args) => { currentAd = F.none<InterstitialAd>(); ad.Destroy(); };
                ad.OnAdClosed += (sender, args) => ad.Destroy();
                ad.LoadAd(createRequest(d.childDirected, "interstitial").Build());
                currentAd = ad.some();
              }
            },
            () => {
              // An ad that is held but not loaded yet stays held and the call returns false, so a
              // later call can still show it. Once an ad is shown it is dropped, so the next
              // refresh requests a new one.
              if (currentAd.isSome) {
                var ad = currentAd.get;
                if (ad.IsLoaded()) {
                  ad.Show();
                  currentAd = F.none<InterstitialAd>();
                  return Future.successful(true);
                }
              }
              return Future.successful(false);
            }
          );
        },
        null,
        null
      );

    /// <summary>
    /// The handler made here logs only the prefix and ignores the event args; the failure events
    /// use log with args.Message instead.
    /// </summary>
    static EventHandler<EventArgs> logAdMob(string prefix) {
      return (sender, args) => log0(AdNetwork.AdMob, prefix);
    }

    const AdNetwork network = AdNetwork.AdMob;

    static void registerBannerLogging(BannerView bannerView) {
      bannerView.OnAdFailedToLoad += 
        (sender, args) => log(AdNetwork.AdMob, "BannerView.OnAdFailedToLoad", args.Message);
      bannerView.OnAdClosed += logAdMob("BannerView.OnAdClosed");
      bannerView.OnAdLeavingApplication += logAdMob("BannerView.OnAdLeavingApplication");
      bannerView.OnAdLoaded += logAdMob("BannerView.OnAdLoaded");
      bannerView.OnAdOpening += logAdMob("BannerView.OnAdOpening");
    }

    static void registerInterstitialLogging(InterstitialAd interstitialAd) {
      interstitialAd.OnAdFailedToLoad +=
        (sender, args) => log(AdNetwork.AdMob, "InterstitialAd.OnAdFailedToLoad", args.Message);
      interstitialAd.OnAdClosed += logAdMob("InterstitialAd.OnAdClosed");
      interstitialAd.OnAdLeavingApplication += logAdMob("InterstitialAd.OnAdLeavingApplication");
      interstitialAd.OnAdLoaded += logAdMob("InterstitialAd.OnAdLoaded");
      interstitialAd.OnAdOpening += logAdMob("InterstitialAd.OnAdOpening");
    }

    /// <summary>
    /// This returns the builder, not a request, so callers must call Build. The child-directed tag
    /// is set only when the Option holds a value.
    /// </summary>
    static AdRequest.Builder createRequest(Option<bool> childDirectedOpt, string type) {
      var builder = new AdRequest.Builder();
      foreach (var childDirected in childDirectedOpt) {
        if (Log.isDebug) Log.rdebug(string.Format("AdMob {0} TagForChildDirectedTreatment: ", type) + childDirected);
        builder.TagForChildDirectedTreatment(childDirected);
      }
      // Every request also registers this test device id.
      builder.AddTestDevice("TEST_DEVICE_ID_PLACEHOLDER");
      return builder;
    }

    /// <summary>
    /// Top gives Leaderboard on tablets and Banner otherwise, and Bottom gives SmartBanner. Any
    /// other type throws IllegalStateException, which escapes the banner function before any view
    /// is made.
    /// </summary>
    static AdSize getBannerSize(BannerCfg.Type type) {
      if (type == BannerCfg.Type.Top) return isTablet ? AdSize.Leaderboard : AdSize.Banner;
      else if (type == BannerCfg.Type.Bottom) return AdSize.SmartBanner;
      else throw new IllegalStateException("Unknown banner type: " + type);
    }

    /// <summary>
    /// The position follows the type directly: Top goes to the top and Bottom to the bottom. Any
    /// other type throws, just like getBannerSize.
    /// </summary>
    static AdPosition getBannerPosition(BannerCfg.Type type) {
      if (type == BannerCfg.Type.Top) return AdPosition.Top;
      else if (type == BannerCfg.Type.Bottom) return AdPosition.Bottom;
      else throw new IllegalStateException("Unknown banner type: " + type);
    }
  }
}
