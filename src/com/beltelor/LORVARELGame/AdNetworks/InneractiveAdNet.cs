/*
 * Builds the Android-only Inneractive ad provider as one factory. Its init step sets the bridge
 * log level, initializes the bridge and creates one banner listener and one interstitial listener.
 * These listeners, the config and the geocode result are packed into FactoryData, which the banner
 * and interstitial creators read. Every ad object created later reports to those same listeners,
 * and its readiness is tracked through their onLoaded events. Banner expand and collapse drive the
 * flag used as the disable-UI-input signal, and each time the debug console is shown it gains
 * commands for log level, video test mode and manual ad creation.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Data;
using UnityEngine;
using DConsole = com.beltelor.LORVARELLib.Components.DebugConsole.DConsole;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// Interstitial backed by a Java object that Droid.csjo builds by calling "createInterstitial" on
  /// the bridge class. Age and gender go through bridge converters, while an absent zip code or
  /// keyword Option is passed as null, and the listener receives the ad's callbacks.
  /// </summary>
  public class InneractiveInterstitial : StandardInterstitial {
    public InneractiveInterstitial(
      string appId,
      Option<int> age,
      Option<InneractiveCfg.Gender> gender,
      Option<string> zipCode,
      Option<string> keywords,
      bool showMuteButton,
      InneractiveInterstitialAdListener listener
    ) : base(
      Droid.csjo(
        InneractiveBridge.klass, "createInterstitial",
        appId, InneractiveBridge.ageToJava(age), InneractiveBridge.toJava(gender),
        Option.getOrNull(zipCode), Option.getOrNull(keywords), showMuteButton, listener
      )
    ) {
    }
  }
  
  /// <summary>
  /// https://developer.inner-active.mobi/docs/6
  /// </summary>
  class InneractiveAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.Inneractive;

    /// <summary>
    /// Android is the only platform listed, so this factory is tied to RuntimePlatform.Android.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory = 
      new AdNetworkProvider.Factory<FactoryData>(
        NETWORK, new[] {RuntimePlatform.Android},
        initData => {
          var cfg = initData.cfg;
          var inneractiveCfg = cfg.inneractive;
          // Set logging level before calling init, as init can log stuff.
          if (LORVARELGame.adNetworkLogging.value) InneractiveBridge.setLogLevel(AndroidLogLevel.VERBOSE);
          InneractiveBridge.init();
          var bannerListener = new InneractiveBannerAdListener();
          var interstitialListener = new InneractiveInterstitialAdListener();
          // The logging flag is read once, here at init, so turning it on later attaches no debug
          // loggers.
          if (LORVARELGame.adNetworkLogging.value) {
            setupDebugListeners(bannerListener);
            setupDebugListeners(interstitialListener);
          }
          // Because the listeners live in FactoryData, every banner or interstitial made from it,
          // including those created from the console, raises events on these same two listener
          // instances.
          var data = new FactoryData(bannerListener, interstitialListener, inneractiveCfg, cfg.geocodeResult);

          // This handler runs on every console show and registers the commands again each time.
          DConsole.instance.onShow += dc => {
            var console = dc.registrarFor(NETWORK.ToString());

            foreach (var level in AndroidLogLevels.levels)
              console.register($"log level={level}", () => InneractiveBridge.setLogLevel(level));
            foreach (var b in DConsole.bools)
              console.register($"video test mode={b}", () => InneractiveBridge.setVideoTestMode(b));
            // Captured by the "top banner" commands and by the banner creator below, so the last
            // chosen value picks the position of the next console-made banner. It starts at false
            // on each console show.
            var isTopBanner = false;
            foreach (var b in DConsole.bools)
              console.register($"top banner={b}", () => isTopBanner = b);
            registerBannerDConsole(console, "banner", () => createBanner(data, isTopBanner));
            registerInterstitialDConsole(console, "interstitial", () => createInterstitial(data));
          };

          // Starts false, and only the banner listener's expand and collapse events change it. The
          // second signal is a new false ref that nothing here updates.
          var disableUiInput = RxRef.a(false);
          bannerListener.onExpanded += () => disableUiInput.value = true;
          bannerListener.onCollapsed += () => disableUiInput.value = false;
          var signals = new AdNetworkSignals(disableUiInput, RxRef.a(false));

          return createData(data, signals);
        },
        (data, type) => {
          // Only BannerCfg.Type.Top gives a top banner, and every other type passes false.
          var banner = createBanner(data, type == BannerCfg.Type.Top);
          // Set by the first onLoaded and never cleared here, so it stays true through later
          // refreshes. Subscribed before load() so a fast load callback is not missed.
          var bannerLoaded = false;
          data.bannerListener.onLoaded += () => bannerLoaded = true;
          banner.load();
          return standardBannerFns(NETWORK, banner, () => bannerLoaded);
        },
        data => {
          // adLoaded is driven by the shared interstitial listener, so onLoaded from any
          // interstitial on that listener sets it to true.
          var interstitial = createInterstitial(data);
          var adLoaded = false;
          data.interstitialListener.onLoaded += () => adLoaded = true;
          interstitial.load();
          return new InterstitialFns(NETWORK,
            () => { if (!adLoaded) interstitial.load(); },
            () => {
              // Keeps the state from before showing, so the returned future is false when nothing
              // was loaded and show() was never called.
              var ret = adLoaded;
              if (adLoaded) {
                interstitial.show();
                // Probably should only be shown once before it needs to be loaded again
                adLoaded = false;
                // Starts the next load right after showing, so a later show succeeds once onLoaded
                // fires again.
                interstitial.load();
              }
              return Future.successful(ret);
            }
          );
        }
      );

    /// <summary>
    /// Attaches a logger to each base listener event, prefixing the message with "banner" or
    /// "interstitial". onFailure also logs its error code.
    /// </summary>
    static void setupBaseDebugListeners(string prefix, InneractiveBaseAdListener listener) {
      listener.onLoaded += logger0(NETWORK, $"{prefix} onLoaded");
      listener.onDefaultLoaded += logger0(NETWORK, $"{prefix} onDefaultLoaded");
      listener.onClick += logger0(NETWORK, $"{prefix} onClick");
      listener.onAdWillOpenExternalApp += logger0(NETWORK, $"{prefix} onAdWillOpenExternalApp");
      listener.onInternalBrowserDismissed += logger0(NETWORK, $"{prefix} onInternalBrowserDismissed");
      listener.onFailure += logger<InneractiveBridge.ErrorCode>(NETWORK, $"{prefix} onFailure");
    }

    /// <summary>
    /// Logs the base events and the banner-only resize, expand and collapse events.
    /// </summary>
    static void setupDebugListeners(InneractiveBannerAdListener listener) {
      setupBaseDebugListeners("banner", listener);
      listener.onCollapsed += logger0(NETWORK, "banner onCollapsed");
      listener.onExpanded += logger0(NETWORK, "banner onExpanded");
      listener.onResized += logger0(NETWORK, "banner onResized");
    }
    
    /// <summary>
    /// Logs the base events and the interstitial-only show, dismiss and video-completed events.
    /// </summary>
    static void setupDebugListeners(InneractiveInterstitialAdListener listener) {
      setupBaseDebugListeners("interstitial", listener);
      listener.onShow += logger0(NETWORK, "interstitial onShow");
      listener.onDismiss += logger0(NETWORK, "interstitial onDismiss");
      listener.onVideoCompleted += logger0(NETWORK, "interstitial onVideoCompleted");
    }

    /// <summary>
    /// The zip code comes from the geocode result only when a result exists and holds a zip code.
    /// Otherwise flatMap leaves it empty.
    /// </summary>
    static InneractiveBanner createBanner(FactoryData data, bool isTopBanner) {
      return new InneractiveBanner(
        data.cfg.bannerAppId, isTopBanner, data.bannerListener, data.cfg.bannerRefreshInterval,
        data.cfg.age, data.cfg.gender, data.geocoding.flatMap(r => r.zipCode.value), data.cfg.keywords
      );
    }

    static InneractiveInterstitial createInterstitial(FactoryData data) {
      return new InneractiveInterstitial(
        data.cfg.interstitialAppId, data.cfg.age, data.cfg.gender, data.geocoding.flatMap(r => r.zipCode.value),
        data.cfg.keywords, data.cfg.interstitialShowMuteButton, data.interstitialListener
      );
    }

    /// <summary>
    /// Holds what the banner, interstitial and console creators need after init.
    /// </summary>
    struct FactoryData {
      public readonly InneractiveBannerAdListener bannerListener;
      public readonly InneractiveInterstitialAdListener interstitialListener;
      public readonly InneractiveCfg cfg;
      public readonly Option<GeocodeResult> geocoding;

      public FactoryData(
        InneractiveBannerAdListener bannerListener, InneractiveInterstitialAdListener interstitialListener, 
        InneractiveCfg cfg, Option<GeocodeResult> geocoding
      ) {
        this.bannerListener = bannerListener;
        this.interstitialListener = interstitialListener;
        this.cfg = cfg;
        this.geocoding = geocoding;
      }
    }
  }
}
