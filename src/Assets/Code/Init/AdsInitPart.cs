/*
 * Sets up ad-related UI and state. The constructor races GreedyGame's float unit against the ad
 * subsystem's offerwall, initialises the offerwall button with whichever arrives first, and
 * exposes that winner as offerwallF. init must then be called to hand loaded ads to unlock
 * screens, mirror banner visibility into bannerIsShowing, and drive the no-ads button. The debug
 * console reads the same shared reactive fields.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DConsoleComponents;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Init {
  public class AdsInitPart {
    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    [NotNull] public readonly IRxRef<bool> canShowNoAds;
    [NotNull] public readonly IRxRef<bool> bannerIsShowing;
    public readonly bool alwaysRefreshBanner;

    public readonly OfferwallButtonPositions offerwall;
    readonly UIClickForwarder noAds;
    public readonly IDelayedInitSubsystem<LORVARELAds> subsystem;
    readonly ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds;
    readonly ITLPIAB iab;
    readonly Future<LORVARELConfig> lorvarelConfigF;
    readonly Option<GreedyGameLORVARELManager> greedyGameManager;

    public Future<LORVARELAds> ads { get { return subsystem.future; } }
    public readonly Future<LorvarelOfferwall> offerwallF;

    public AdsInitPart(
      OfferwallButtonPositions offerwall, 
      UIClickForwarder noAds, 
      IDelayedInitSubsystem<LORVARELAds> subsystem,
      LORVARELAnalytics analytics,
      ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds,
      ITLPIAB iab,
      Future<LORVARELConfig> lorvarelConfigF,
      GameConfigBase gameConfig,
      Option<GreedyGameLORVARELManager> greedyGameManager
    ) {
      this.offerwall = offerwall;
      this.noAds = noAds;
      this.subsystem = subsystem;
      this.unlockScreensWithAds = unlockScreensWithAds;
      this.iab = iab;
      this.lorvarelConfigF = lorvarelConfigF;
      this.greedyGameManager = greedyGameManager;
      // Starts false, so the no-ads button stays hidden until something sets this to true.
      canShowNoAds = RxRef.a(false);
      bannerIsShowing = RxRef.a(false);

      alwaysRefreshBanner = gameConfig.general.alwaysRefreshBanner;
      showBannerScreens = gameConfig.general.showBannerScreens;
      showOfferwallScreens = gameConfig.general.showOfferwallScreens;

      // The optional manager's float-unit future is flattened into one future of an offerwall
      // paired with the float unit's texture, so it can race the ads offerwall below.
      var greedyGameOfferwallF = greedyGameManager.map(_ => _.floatUnitF)
        .extract()
        .map(fu => F.t(
          new LorvarelOfferwall(new GameHandledOfferwallFns(
            AdNetwork.GreedyGame,
            RxRef.a(true), 
            fu.clicked
          )),
          fu.texture.some()
        ));

      var adsOfferwallF = ads.flatMap(_ads => _ads.offerwall).extract();
      // Whichever future completes first wins. The ads branch is paired with no texture, so only a
      // GreedyGame win gives the button a texture.
      var firstOfferwallF = Future.firstOf(
        greedyGameOfferwallF,
        adsOfferwallF.map(ow => F.t(ow, F.none<Texture2D>()))
      );

      firstOfferwallF.onComplete(t => {
        // The loop body runs only when the offerwall's fns hold a left value; otherwise the button
        // is left uninitialised.
        foreach (var fns in t._1.fns.leftValue) {
          offerwall.button.init(fns, t._2, analytics);
        }
      });

      // Drops the texture and keeps only the winning offerwall.
      offerwallF = firstOfferwallF.map(a => a._1);

      DConsole.instance.onShow += console => {
        var r = console.registrarFor("AdsInitPart");
        r.registerToggle("bannerIsShowing", bannerIsShowing);
        r.register("greedyGameNativeAdsAvailable", () => greedyGameNativeAdsAvailable);
      };
    }

    public virtual void init() {
      ads.onComplete(_ads => {
        foreach (var unlockScreenWithAds in unlockScreensWithAds) {
          unlockScreenWithAds.init(_ads);
        }
        
        // A Some banner maps to true and a None banner maps to false, so bannerIsShowing tracks
        // the ads' banner state.
        _ads.bannerShowing.subscribe(opt => {
          bannerIsShowing.value = opt.isSome;
        });
      });

      // Hidden up front so the button does not show before the config loads.
      noAds.gameObject.SetActive(false);
      lorvarelConfigF.onComplete(lorvarelCfg => {
        // The button shows only when all three hold: not purchased, allowed, and billing
        // supported. For example, if billing support is undefined, the button stays hidden even
        // with canShowNoAds true.
        lorvarelCfg.iapData
          .noAdsPurchased(iab)
          .zip(canShowNoAds, iab.billingSupported.toRxVal().map(a => a.flatten().isDefined))
          .subscribe(t => t.ua(((noAdsPurchased, _canShowNoAds, billingSupported) => 
            noAds.gameObject.SetActive(!noAdsPurchased && _canShowNoAds && billingSupported)
          )));
      });
    }

    /// <summary>
    /// Without a GreedyGame manager this is false.
    /// </summary>
    public bool greedyGameNativeAdsAvailable => greedyGameManager.fold(
      false, a => a.nativeAdsAvailable
    );

    /// <summary>
    /// True once the float unit's future has completed, and false if there is no manager.
    /// </summary>
    public bool greedyGameFloatUnitAvailable => greedyGameManager.fold(
      false, _ => _.floatUnitF.isCompleted
    );
  }
}
