/*
 * Puts a pony customise screen between the start button and world selection. The static create
 * method clones that screen from the game data's prefab and passes it to the private constructor.
 * The constructor hands it to the base as an extra screen. init then sets it up with the
 * unlock-all flag, ads and billing. Start opens the pony screen, its play button opens world
 * select, and choosing a world goes straight to level select. No car sprites are selected in this
 * game type.
 */
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen ponyScreen;
    /// <summary>
    /// This class only stores the flag and passes it on to the pony screen in init.
    /// </summary>
    readonly IRxVal<bool> unlockedAll;

    /// <summary>
    /// Has no access modifier, so it is private and instances come from create; Yield passes the
    /// cloned screen to the base as an extra screen.
    /// </summary>
    ScreensInitPartPony(
      DataForGameTypePony gameData, PonyCustomizeScreen ponyScreen, IRxVal<bool> unlockedAll, 
      ImmutableArray<WorldModel> wModels, ScreensBinding screens, RateUs rateUs, 
      RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld, bool isLevelTestMode, 
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, 
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab, 
      Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, 
      PonyGameConfig gameConfig, DialogFactory dialogFactory, Future<Texture2D> mainLogoTextureReplacement
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, lorvarelConfig,
      gameConfig, dialogFactory, mainLogoTextureReplacement,
      ponyScreen.Yield<Screen>()
    ) {
      this.ponyScreen = ponyScreen;
      this.unlockedAll = unlockedAll;
    }

    public override void init() {
      base.init();
      // Runs after base.init, and it passes the ads reference itself rather than its current
      // value.
      ponyScreen.init(unlockedAll, adsPart.ads, iab);
      ponyScreen.play.onClick.subscribe(_ => sc.changeScreen(screens.worldSelect));
    }

    public static ScreensInitPartPony create(
      DataForGameTypePony gameData, IRxVal<bool> unlockedAll, ImmutableArray<WorldModel> wModels, ScreensBinding screens, 
      RateUs rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld, bool isLevelTestMode, 
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, 
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab, 
      Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, PonyGameConfig gameConfig, 
      DialogFactory dialogFactory, Future<Texture2D> mainLogoTextureReplacement) {
      // Each create call clones a new screen, so every instance owns its own pony screen.
      var ponyScreen = gameData.ponyScreenPrefab.clone();
      return new ScreensInitPartPony(
        gameData, ponyScreen, unlockedAll, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, 
        isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, lorvarelConfig, 
        gameConfig, dialogFactory, mainLogoTextureReplacement
      );
    }

    /// <summary>
    /// Start opens the customise screen in place of the base default.
    /// </summary>
    protected override Screen onStartClickChangeScreen    => ponyScreen;
    protected override Screen onWorldSelectClickChangeScreen => screens.levelSelect;
    /// <summary>
    /// Always none, so no car sprites are applied.
    /// </summary>
    protected override Option<CarSprites> selectedCarSprites => F.none<CarSprites>();
  }
}
