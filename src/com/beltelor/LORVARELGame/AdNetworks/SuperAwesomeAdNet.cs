/*
 * Registers the SuperAwesome ad network as a provider factory limited to Android, built on the
 * SuperAwesomeHelpers base. The init callback reads the SuperAwesome config and hooks
 * debug-console controls that let a tester choose banner position, size, color and parental gate
 * before loading and showing test ads, then returns provider data built from that config. The
 * second callback builds banner show/hide functions over a banner future, and the third builds
 * interstitial functions that play the loaded ad.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class SuperAwesomeAdNet : SuperAwesomeHelpers {
    public const AdNetwork NETWORK = AdNetwork.SuperAwesome;

    public static readonly AdNetworkProvider.IFactory factory = (
      new AdNetworkProvider.Factory<SuperAwesomeCfg>(
        AdNetwork.SuperAwesome, new [] { RuntimePlatform.Android }, initData => {
          var config = initData.cfg;

          var cfg = config.superAwesome;
          // The locals below are declared inside this handler, so each time the console is shown
          // they start again at their defaults (TOP, 728x90, WHITE, gate off).
          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(AdNetwork.SuperAwesome.ToString());
            reg.register("SDK version", SuperAwesome.SuperAwesome.instance.getSdkVersion);
            dcRegisterTesting(reg);

            // These mutable locals are captured by the option actions and read by the ad factories
            // only when invoked, so a choice applies to the next load; e.g. picking size=_300x50
            // and then loading a banner requests 300x50.
            var position = SuperAwesome.SABannerAd.BannerPosition.TOP;
            var size = SuperAwesome.SABannerAd.BannerSize._728x90;
            var bannerColor = SuperAwesome.SABannerAd.BannerColor.WHITE;
            var parentalGateEnabled = false;

            // Each foreach iteration gets its own variable, so every registered action assigns its
            // own value rather than the last one.
            foreach (var p in new[] {
              SuperAwesome.SABannerAd.BannerPosition.TOP,
              SuperAwesome.SABannerAd.BannerPosition.BOTTOM
            }) reg.register($"position={p}", () => position = p);
            foreach (var s in new[] {
              SuperAwesome.SABannerAd.BannerSize._300x50,
              SuperAwesome.SABannerAd.BannerSize._320x50,
              SuperAwesome.SABannerAd.BannerSize._728x90,
              SuperAwesome.SABannerAd.BannerSize._300x250
            }) reg.register($"size={s}", () => size = s);
            foreach (var c in new[] {
              SuperAwesome.SABannerAd.BannerColor.BLACK,
              SuperAwesome.SABannerAd.BannerColor.WHITE
            }) reg.register($"color={c}", () => bannerColor = c);
            foreach (var b in DConsole.bools) 
              reg.register($"parentalGate={b}", () => parentalGateEnabled = b);

            // Ad creation is deferred until a console action runs, which picks up the current
            // settings and the ids from cfg.
            Fn<Future<Option<SuperAwesome.SABannerAd>>> bannerF = () => createBanner(
              AdNetwork.SuperAwesome, cfg.bannerId, position, size, bannerColor, parentalGateEnabled
            );
            Fn<Future<Option<SuperAwesome.SAInterstitialAd>>> interF = () => createInterstitial(
              AdNetwork.SuperAwesome, cfg.interstitialId, parentalGateEnabled
            );
            Fn<Future<Option<SuperAwesome.SAVideoAd>>> videoF = () => createVideo(
              AdNetwork.SuperAwesome, cfg.videoId, parentalGateEnabled
            );

            // Banners get both a show and a close action; the interstitial types below only play.
            dcRegisterAdShow(
              "banner", reg, bannerF,
              (SuperAwesome.SABannerAd i) => i.play(), (SuperAwesome.SABannerAd i) => i.close()
            );
            dcRegisterAdShow(
              "interstitial", reg, interF, (SuperAwesome.SAInterstitialAd i) => i.play()
            );
            dcRegisterAdShow(
              "video interstitial", reg, videoF, (SuperAwesome.SAVideoAd i) => i.play()
            );
          };
          return AdNetworkProviderHelpers.createData(config.superAwesome);

        }, (cfg, type) => {
          // Banner creation starts as soon as the banner functions are built; show and hide only
          // look at the future's current value.
          var bannerF = createBanner(AdNetwork.SuperAwesome, type, cfg);
          return new BannerFns(AdNetwork.SuperAwesome,
            showBanner: () => bannerF.value.flatten().fold(false, banner => {
              banner.play();
              return true;
            }),
            hideBanner: () => {
              // Does nothing when no banner is available yet.
              foreach (var banner in bannerF.value.flatten()) banner.close();
            }
          );
        }, cfg => createInterstitialFns(
          AdNetwork.SuperAwesome, () => createInterstitial(
            AdNetwork.SuperAwesome, cfg
          ), ad => ad.play()
        )
      )
    );
  }
}
