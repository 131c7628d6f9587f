/*
 * Builds the startup coroutine for the coin-based game type. It first creates coin state, a coin
 * counter view and the coin-purchase and box screens. It then hands everything to the base class's
 * generic init as three factories that build the ads, screens and purchases parts. The screens
 * factory is given the ads part, and the purchases factory is given the screens part. So each part
 * is built from the result of the one before it. The same coin state and views are passed to both
 * the screens and purchases parts.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Models.Reactive;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Unlock;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The generic arguments fix which concrete ads, screens and purchases part types the base init
  /// builds and passes between factories.
  /// </summary>
  public class MainControllerFKRs : MainController<AdsInitPartFKRs, ScreensInitPartFKR, PurchasesInitPartFKRs> {
    public static IEnumerator init(
      StageReporting<InitStageName> stageReporting, DataForGameTypeFKR gameData, ScreensBinding screens,
      ITLPIAB iab, RateUs rateUs, RectTransform additionalButtonsPanel, SpriteRenderer background, UIClickForwarder noAds, bool isLevelTestMode,
      OfferwallButtonPositions offerwall, Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      IRxRef<bool> unlockedAll, ModelsInitPart modelsInitPart, LORVARELAnalytics analytics,
      IDelayedInitSubsystem<LORVARELAds> ads, Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, FKRsGameConfig gameConfig,
      DialogFactory dialogFactory, Future<Unit> noAdsDisabled, Future<Texture2D> mainLogoTextureReplacement, Option<GreedyGameLORVARELManager> greedyGameManager
    ) {
      // The incentivized-ad flag reads false until the ads subsystem future completes, then
      // follows that subsystem's availability value.
      var state = new FKRsStateModel(
        ads.future
        .map(a => a.incentivizedAdAvailable)
        .toRxVal(initial: false)
      );
      
      // Flattening the nested option makes this false while billing support is still pending and
      // also when it resolves to an empty result.
      var billingSupported = 
        iab.billingSupported.toRxVal()
        .map(opt => opt.flatten().isDefined);
      
      // The screens part receives this promise and completes it with its own flag.
      Promise<IRxVal<bool>> inBuyCoinsScreenPromise;
      // Until the promise is completed, this reads false.
      var inBuyCoinsScreen = 
        Future<IRxVal<bool>>.async(out inBuyCoinsScreenPromise)
        .toRxVal(initial: false);

      // Coins are shown only when billing works and the buy-coins screen is not open; for example,
      // billing true and screen open gives true && !true, so the counter is hidden.
      var showCoinsUI = 
        billingSupported.zip(inBuyCoinsScreen)
        .map(t => t.ua((bs, ibcs) => bs && !ibcs));
      // The counter is cloned under the extra buttons panel and bound to the shared coin balance,
      // with its visibility driven by showCoinsUI.
      var gameCoinsView =
        gameData.currencyModule.gameCoinsView.clone(parent: additionalButtonsPanel)
        .init(state.gameCoins.rx, visible: showCoinsUI);
      // The buy-coins screen is given the same counter view shown in the panel.
      var buyCoinsScreen =
        gameData.currencyModule.buyCoinsScreen.clone()
        .init(gameCoinsView);
      // The box price comes from the lottery section of the game config.
      var buyBoxScreen =
        gameData.currencyModule.buyBoxScreen.clone()
        .init(gameConfig.coins.lottery.boxPrice);
      
      // Once the no-ads purchase is disabled, the buy-coins screen drops its no-ads option too.
      noAdsDisabled.onComplete(_ => buyCoinsScreen.disableNoAds());

      // The coin state, counter view and buy screens built above go to both the screens and
      // purchases parts, so both work on one balance and one counter.
      return init(
        stageReporting, gameData, screens, background, menuTerrain, backgroundAudio, modelsInitPart,
        () => new AdsInitPartFKRs(
          offerwall, noAds, modelsInitPart.wModels, ads, analytics, unlockScreensWithAds, iab, lorvarelConfig.future, gameConfig,
          greedyGameManager
        ),
        (selectedWorld, adsPart) => new ScreensInitPartFKR(
          gameData, modelsInitPart.wModels, screens, rateUs, additionalButtonsPanel,
          selectedWorld, isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens,
          analytics, iab, batchOpt, lorvarelConfig, gameConfig, dialogFactory,
          state.gameCoins, gameCoinsView,
          gameData.currencyModule.lotteryScreen.clone(), buyCoinsScreen, buyBoxScreen, inBuyCoinsScreenPromise,
          mainLogoTextureReplacement
        ),
        screensPart => new PurchasesInitPartFKRs(
          modelsInitPart.cModels, modelsInitPart.wModels, ads.future, screens, gameData.gameIAPs, iab,
          screensPart, noAds, unlockedAll, unlockScreens, buyWholeGameScreens, analytics,
          gameConfig, dialogFactory,
          state.gameCoins, gameCoinsView, gameData.currencyModule.buyCoins, buyBoxScreen, buyCoinsScreen,
          noAdsDisabled
        )
      );
    }
  }
}
