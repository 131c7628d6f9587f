using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  /// <summary>
  /// Menu setup for the coin variant: the coin shop, the surprise box and its lottery are extra
  /// screens, and the level-finished screen pays its rewards into the coins.
  /// </summary>
  public class ScreensInitPartFKR : ScreensInitPart {
    public readonly BuyBoxScreen buyBoxScreen;
    readonly FKRsGameConfig gameConfig;
    readonly GameCoinsModel gameCoins;
    readonly GameCoinsView gameCoinsView;
    readonly LotteryScreen lotteryScreen;
    readonly BuyCoinsScreen buyCoinsScreen;
    readonly Promise<IRxVal<bool>> inBuyCoinsScreen;

    public ScreensInitPartFKR(
      DataForGameTypeFKR gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens, RateUs rateUs,
      RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld, bool isLevelTestMode,
      AdsInitPartFKRs adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, FKRsGameConfig gameConfig,
      DialogFactory dialogFactory, GameCoinsModel gameCoins, GameCoinsView gameCoinsView,
      LotteryScreen lotteryScreen, BuyCoinsScreen buyCoinsScreen, BuyBoxScreen buyBoxScreen,
      Promise<IRxVal<bool>> inBuyCoinsScreen, Future<Texture2D> mainLogoTextureReplacement
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, lorvarelConfig, gameConfig, dialogFactory,
      mainLogoTextureReplacement, new Screen[] { lotteryScreen, buyCoinsScreen, buyBoxScreen }
    ) {
      this.gameConfig = gameConfig;
      this.gameCoins = gameCoins;
      this.gameCoinsView = gameCoinsView;
      this.lotteryScreen = lotteryScreen;
      this.buyCoinsScreen = buyCoinsScreen;
      this.buyBoxScreen = buyBoxScreen;
      this.inBuyCoinsScreen = inBuyCoinsScreen;
    }

    public override void init() {
      base.init();
      lotteryScreen.init(gameCoins, gameCoinsView, gameConfig.coins.lottery);
      // The level-finished screen's reward box shows the coins itself while it pays them in, and
      // hides them when it closes; the next screen shows them again.
      inBuyCoinsScreen.complete(sc.active.map(s => s == buyCoinsScreen || s == screens.levelFinished));
      // Doubling the coins of a won level takes a rewarded video; None when no ad is ready.
      screens.levelFinished.showIncentivized.subscribe(p =>
        p.complete(adsPart.ads.value.flatMap(ads => ads.showIncentivized()))
      );
    }

    protected override void onLevelCompleted(LevelCompletedData data) {
      var maybeRes = selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      screens.levelFinished.refresh(selectedLevelNumber, data, maybeRes, F.some(F.t(gameCoins, gameCoinsView)));
    }

    protected override bool handleScreenEvent(ScreenEvent evt) {
      if (evt is ScreenEventBuyBoxClicked) {
        // The lottery takes the box price on the first box opened, so the coins are checked here.
        if (gameCoins.coins >= gameConfig.coins.lottery.boxPrice) {
          sc.changeScreen(lotteryScreen);
          lotteryScreen.play();
        }
        else notEnoughCoins("buying_box");
        return true;
      }
      if (evt is ScreenEventNeedMoreCoins) {
        notEnoughCoins("buying_car");
        return true;
      }
      return base.handleScreenEvent(evt);
    }

    /// <summary>Offers the coin shop when the store can sell coins, else only says so.</summary>
    void notEnoughCoins(string context) {
      if (iab.billingSupported.value.flatten().isSome) {
        analytics.report(new AE_NotEnoughCoins(context, selectedWorld.value.name));
        BuyBoxScreen.notEnoughCoinsDialog(dialogFactory).onComplete(buy => {
          if (buy) sc.changeScreen(buyCoinsScreen);
        });
      }
      else BuyBoxScreen.notEnoughCoinsInfo(dialogFactory);
    }
  }
}
