/*
 * Loads SuperAwesome ads with a single-use loader and wraps each loaded ad in a banner,
 * interstitial or video object, returned as a future of an optional value. The config overloads
 * read ids, sizes and the parental gate from the config and pass them to the explicit overloads,
 * which all go through createAd. A failed load completes the future with an empty option instead
 * of failing it. When ad network logging is on, event handlers get logging subscriptions. The
 * debug console helpers and createInterstitialFns keep the current ad future in a variable shared
 * by their closures, so an ad must be created before it can be shown.
 */
using System;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using static com.beltelor.LORVARELLib.Functional.F;
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
  // ReSharper disable once ClassNeverInstantiated.Global
  class SuperAwesomeHelpers : AdNetworkProviderHelpers {
    /// <summary>
    /// Top and Bottom map to the SDK positions; any other type reaches throws with an
    /// ArgumentException.
    /// </summary>
    public static SABannerAd.BannerPosition convert(BannerCfg.Type type) {
      switch (type) {
        case BannerCfg.Type.Top: return SABannerAd.BannerPosition.TOP;
        case BannerCfg.Type.Bottom: return SABannerAd.BannerPosition.BOTTOM;
      }
      return throws<SABannerAd.BannerPosition>(new ArgumentException($"Unknown banner type {type}"));
    }
    
    /// <summary>
    /// Sizes are read from the config for each banner type, so top and bottom banners can differ;
    /// other types throw just as in convert.
    /// </summary>
    public static SABannerAd.BannerSize convertSize(BannerCfg.Type type, SuperAwesomeCfg cfg) {
      switch (type) {
        case BannerCfg.Type.Top: return cfg.topBannerSize;
        case BannerCfg.Type.Bottom: return cfg.bottomBannerSize;
      }
      return throws<SABannerAd.BannerSize>(new ArgumentException($"Unknown banner type {type}"));
    }

    public static Future<Option<SABannerAd>> createBanner(
      AdNetwork network, BannerCfg.Type type, SuperAwesomeCfg cfg
    ) {
      // The colour is fixed to white on this path; only the explicit overload lets a caller choose
      // another.
      return createBanner(
        network, cfg.bannerId, convert(type), convertSize(type, cfg), 
        SABannerAd.BannerColor.WHITE, cfg.isParentalGateEnabled
      );
    }
    
    public static Future<Option<SABannerAd>> createBanner(
      AdNetwork network,
      int placementId, SABannerAd.BannerPosition position, SABannerAd.BannerSize size, 
      SABannerAd.BannerColor color, bool parentalGateEnabled
    ) {
      // The factory runs only after the loader succeeds, so the banner is built with its ad
      // already set; DontDestroyOnLoad keeps it alive across scene changes until something
      // destroys it explicitly.
      return createAd(network, "banner", placementId, ad => {
        var bannerAd = SABannerAd.createInstance();
        GameObject.DontDestroyOnLoad(bannerAd.gameObject);
        bannerAd.setAd(ad);
        bannerAd.position = position;
        bannerAd.size = size;
        bannerAd.color = color;
        bannerAd.isParentalGateEnabled = parentalGateEnabled;
        // The handler gets logging subscriptions only when ad network logging is enabled;
        // otherwise it is attached with no subscribers.
        bannerAd.adDelegate = withDebugStatements(network, "banner", 
          new SAAdInterfaceDelegateHandler()
        );
        return bannerAd;
      });
    }

    public static Future<Option<SAInterstitialAd>> createInterstitial(
      AdNetwork network, SuperAwesomeCfg cfg
    ) {
      return createInterstitial(network, cfg.interstitialId, cfg.isParentalGateEnabled);
    }

    public static Future<Option<SAInterstitialAd>> createInterstitial(
      AdNetwork network, int placementId, bool parentalGateEnabled
    ) {
      return createAd(network, "interstitial", placementId, ad => {
        var interstitialAd = SAInterstitialAd.createInstance();
        GameObject.DontDestroyOnLoad(interstitialAd.gameObject);
        interstitialAd.setAd(ad);
        interstitialAd.adDelegate = withDebugStatements(
          network, "interstitial", new SAAdInterfaceDelegateHandler()
        );
        interstitialAd.isParentalGateEnabled = parentalGateEnabled;
        return interstitialAd;
      });
    }

    public static Future<Option<SAVideoAd>> createVideo(
      AdNetwork network, SuperAwesomeCfg cfg
    ) {
      return createVideo(network, cfg.videoId, cfg.isParentalGateEnabled);
    }

    public static Future<Option<SAVideoAd>> createVideo(
      AdNetwork network, int placementId, bool parentalGateEnabled
    ) {
      return createAd(network, "video", placementId, ad => {
        var videoAd = SAVideoAd.createInstance();
        GameObject.DontDestroyOnLoad(videoAd.gameObject);
        videoAd.setAd(ad);
        videoAd.adDelegate = 
          withDebugStatements(network, "video", new SAAdInterfaceDelegateHandler());
        // Videos carry two handlers: the general ad delegate, whose log labels include the ad
        // type, and the video delegate, whose log labels carry only the event name.
        videoAd.videoAdDelegate = withDebugStatements(network, new SAVideoAdInterfaceDelegateHandler());
        videoAd.isParentalGateEnabled = parentalGateEnabled;
        return videoAd;
      });
    }

    /// <summary>
    /// On success the returned future holds Some of the factory's result; on failure it holds None
    /// through onAdFailedToLoad.
    /// </summary>
    public static Future<Option<A>> createAd<A>(
      AdNetwork network, string type, int placementId, Fn<SAAd, A> createAd
    ) {
      return Future.a<Option<A>>(d => {
        var loader = SALoader.createInstance();
        // The loader must outlive scene changes or its delegate could be lost before loading
        // finishes; it is destroyed once it has answered.
        GameObject.DontDestroyOnLoad(loader.gameObject);
        // Both callbacks destroy the loader before they complete the promise, so each loader is
        // used for one load only.
        loader.loaderDelegate = new SALoaderDelegateHandler(
          ad => { GameObject.Destroy(loader.gameObject); d.complete(createAd(ad).some()); },
          _ => { GameObject.Destroy(loader.gameObject); onAdFailedToLoad(network, type, placementId, d); }
        );
        // The delegate is attached before loading starts, so a handler is already in place when
        // the answer arrives.
        loader.loadAd(placementId);
      });
    }

    /// <summary>
    /// Failure is delivered as an empty option rather than a failed future, so callers check the
    /// option instead of handling an error; the log line is written only when debug logging is on.
    /// </summary>
    public static void onAdFailedToLoad<A>(
      AdNetwork network, string type, int placementId, Promise<Option<A>> p
    ) {
      if (Log.isDebug) Log.rdebug($"{network} {type} ad load failed ({nameof(placementId)}={placementId})");
      p.complete(none<A>());
    }

    public static SAAdInterfaceDelegateHandler withDebugStatements(
      AdNetwork network, string type, SAAdInterfaceDelegateHandler handler
    ) {
      // The setting is read once, when the handler is built; changing it later does not add or
      // remove these subscriptions.
      if (LORVARELGame.adNetworkLogging.value) {
        // Each logger is labelled with the ad type and the event name, e.g. "banner onAdWasShown,
        // placement id", and receives the placement id as an int.
        handler.onAdWasShown += logger<int>(
          network, $"{type} {nameof(handler.onAdWasShown)}, placement id"
        );
        handler.onAdFailedToShow += logger<int>(
          network, $"{type} {nameof(handler.onAdFailedToShow)}, placement id"
        );
        handler.onAdWasClicked += logger<int>(
          network, $"{type} {nameof(handler.onAdWasClicked)}, placement id"
        );
        handler.onAdWasClosed += logger<int>(
          network, $"{type} {nameof(handler.onAdWasClosed)}, placement id"
        );
        handler.onAdHasIncorrectPlacement += logger<int>(
          network, $"{type} {nameof(handler.onAdHasIncorrectPlacement)}, placement id"
        );
      }
      return handler;
    }

    public static SAVideoAdInterfaceDelegateHandler withDebugStatements(
      AdNetwork network, SAVideoAdInterfaceDelegateHandler handler
    ) {
      if (LORVARELGame.adNetworkLogging.value) {
        handler.onAdStarted += logger<int>(
          network, $"{nameof(handler.onAdStarted)}, placement id"
        );
        handler.onVideoStarted += logger<int>(
          network, $"{nameof(handler.onVideoStarted)}, placement id"
        );
        handler.onVideoReachedFirstQuartile += logger<int>(
          network, $"{nameof(handler.onVideoReachedFirstQuartile)}, placement id"
        );
        handler.onVideoReachedMidpoint += logger<int>(
          network, $"{nameof(handler.onVideoReachedMidpoint)}, placement id"
        );
        handler.onVideoReachedThirdQuartile += logger<int>(
          network, $"{nameof(handler.onVideoReachedThirdQuartile)}, placement id"
        );
        handler.onVideoEnded += logger<int>(
          network, $"{nameof(handler.onVideoEnded)}, placement id"
        );
        handler.onAdEnded += logger<int>(
          network, $"{nameof(handler.onAdEnded)}, placement id"
        );
        handler.onAllAdsEnded += logger<int>(
          network, $"{nameof(handler.onAllAdsEnded)}, placement id"
        );
      }
      return handler;
    }

    #region Debug console registration

    /// <summary>
    /// Adds debug console commands for the shared SuperAwesome instance that switch test mode and
    /// choose the staging or production configuration.
    /// </summary>
    public static void dcRegisterTesting(DConsoleRegistrar r) {
      var sa = SuperAwesome.SuperAwesome.instance;
      r.register("Enable test mode", sa.enableTestMode);
      r.register("Disable test mode", sa.disableTestMode);
      r.register("Test mode?", sa.isTestingEnabled);
      r.register("Set cfg staging", sa.setConfigurationStaging);
      r.register("Set cfg production", sa.setConfigurationProduction);
    }

    public static void dcRegisterAdShow<A>(
      string name, DConsoleRegistrar r, Fn<Future<Option<A>>> createAd, 
      Act<A> playAd, Act<A> hideAd = null
    ) {
      // Slot for one ad: None before Create or after Clear; otherwise it holds the future from the
      // most recent Create, which may still be loading.
      var adFOpt = none<Future<Option<A>>>();

      // Gives an ad only when the future has completed with Some; a pending future and a failed
      // load both give None.
      Fn<Option<A>> adOpt = () => adFOpt.flatMap(f => f.value.flatten());
      
      // Create replaces any earlier future without waiting for it, so pressing it twice discards
      // the first load's result.
      r.register($"Create {name}", () => adFOpt = createAd().some());
      // Reports true whenever a future is held, whether it has finished or not.
      r.register($"Loading {name}?", () => adFOpt.isDefined);
      r.register($"{name} loaded?", () => adFOpt.flatMap(f => f.value));
      // adOpt is passed in so that Show, and Hide if given, work on the currently loaded ad.
      r.register($"Show {name}", new HasObjFn<A>(adOpt), playAd);
      if (hideAd != null) r.register($"Hide {name}", new HasObjFn<A>(adOpt), hideAd);
      r.register($"Clear {name}", () => adFOpt = adFOpt.none);
    }

    #endregion

    /// <summary>
    /// Pairs a refresh function and a show function that share one captured slot holding the
    /// current interstitial future.
    /// </summary>
    public static InterstitialFns createInterstitialFns<A>(
      AdNetwork network, Fn<Future<Option<A>>> createAd, Act<A> playAd
    ) {
      var interstitialFOpt = none<Future<Option<A>>>();
      return new InterstitialFns(
        network, new RefreshInterstitialFn(() => {
          // A new load starts when there is no future or the last load ended with None; a pending
          // load, or a loaded ad not yet shown, is left alone. For example, after a failed load
          // f.value is Some(None), so opt.isEmpty is true and refresh creates a new load.
          var shouldRefresh = interstitialFOpt.fold(true, f => {
            var optOpt = f.value;
            return optOpt.fold(false, opt => opt.isEmpty);
          });
          if (shouldRefresh) interstitialFOpt = createAd().some();
        }), new ShowInterstitialFn(() => {
          // Only a loaded ad can be shown; it is played and the slot is emptied so the next
          // refresh loads a new one, while a missing or pending ad gives false straight away.
          var ad = interstitialFOpt.flatMap(f => f.value.flatten());
          // The result is an already completed future, holding true only when an ad was played.
          return Future.successful(ad.fold(false, loadedAd => {
            playAd(loadedAd);
            interstitialFOpt = interstitialFOpt.none;
            return true;
          }));
        })
      );
    }
  }
}
