/*
 * Adds a fuel economy to the shared screen setup. An AdvancedGameModel is built from the config's
 * advanced settings and the game data, then handed to every IAdvancedScreenElement in the screens.
 * It is handed again to each new level select that appears when the selected world changes.
 * Starting a level needs fuel: with none, the player returns to level select and sees the refill
 * panel; otherwise fuel is used once the base load succeeds. Refill clicks are served here by a
 * free refill, a purchase or an incentivized ad, and a win can grant fuel before the base
 * completion handler runs.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Functional.F;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  public class ScreensInitPartAdvanced : ScreensInitPart {
    public readonly DataForGameTypeAdvanced gameData;
    public readonly AdvancedGameModel model;
    /// <summary>
    /// The current level select, cast to the advanced type; it is reassigned on every world change,
    /// so nextLevel and the refill panel calls reach the live screen.
    /// </summary>
    public LevelSelectScreenAdvanced levelSelect { get; private set; }
    public readonly bool isLevelTestMode;

    public ScreensInitPartAdvanced(
      DataForGameTypeAdvanced gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens,
      RateUs rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      AdvancedGameConfig gameConfig, DialogFactory dialogFactory, Future<Texture2D> mainLogoTextureReplacement
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, lorvarelConfig, gameConfig,
      dialogFactory, mainLogoTextureReplacement
    ) {
      this.gameData = gameData;
      this.isLevelTestMode = isLevelTestMode;
      // The cast throws if the bound level select is not the advanced variant, so this part
      // requires that screen type.
      levelSelect = (LevelSelectScreenAdvanced) screens.levelSelect.currentScreen;
      // The model gets only the advancedSettings projection of the config, alongside the game
      // data.
      model = new AdvancedGameModel(gameConfig.mapVal(c => c.advancedSettings), gameData);
    }

    public override void init() {
      base.init();
      // Passing true includes inactive children, so elements on hidden screens get the model
      // before they are first shown.
      var advancedScreenElements =
        screens.allScreens.SelectMany(screen => screen.GetComponentsInChildren<IAdvancedScreenElement>(true));
      // Every element found gets the same model instance, so they all share one fuel state.
      foreach (var el in advancedScreenElements) el.initAdvanced(model);
      // Another world's level select is a new one, built when the world changes; it gets the model too.
      selectedWorld.changes().subscribe(_ => {
        levelSelect = (LevelSelectScreenAdvanced) screens.levelSelect.currentScreen;
        foreach (var el in levelSelect.GetComponentsInChildren<IAdvancedScreenElement>(true)) el.initAdvanced(model);
      });
    }

    protected override void onLevelCompleted(LevelCompletedData data) {
      // Only wins grant fuel, and only when the model enables it; the base handler runs after the
      // fuel update.
      if (data.won && model.rewardFuelOnWin) model.gotFuel();
      base.onLevelCompleted(data);
    }

    /// <summary>
    /// The play screen never shows a back button, in addition to any screen the base hides it on.
    /// </summary>
    protected override bool hideBackButton(Screen s) =>
      base.hideBackButton(s) || s is PlayScreen;

    /// <summary>
    /// Returns true for a refill click in a known mode, even though a purchase or ad may still fail
    /// later. An unknown mode logs an error and returns false, and any other event goes to the base
    /// handler.
    /// </summary>
    protected override bool handleScreenEvent(ScreenEvent evt) {
      // The loop body runs once only when the event is a ScreenEventRefillClicked, so this foreach
      // acts as a type check.
      foreach (var refilled in F.opt(evt as ScreenEventRefillClicked)) {
        if (refilled.mode == ScreenEventRefillClicked.Mode.Free)
          model.fullRefill();
        else if (refilled.mode == ScreenEventRefillClicked.Mode.Buy) {
          // flatMap(a => a) collapses the nested optional value, so the purchase runs only when
          // both layers hold a value; otherwise the connection dialog is shown.
          iab.billingSupported.value.flatMap(a => a).voidFold(
            () => dialogFactory.createShortInfo(
              "Connection problem.\nTry again later.", "Close",
              ModalDialog.ButtonColor.ORANGE
            ),
            _iab => {
              // Fuel is refilled only after the purchase completes with success; a failed purchase
              // leaves fuel unchanged.
              PurchasesInitPart.purchaseItem(
                  sc, false, analytics, _iab, gameData.refillFuel.toPurchaseOrder,
                  screens, dialogFactory
                )
                .onComplete(success => {
                  if (success) model.fullRefill();
                });
            }
          );
        }
        else if (refilled.mode == ScreenEventRefillClicked.Mode.WatchAd)
          adsPart.ads.value
            .flatMap(ads => ads.showIncentivized())
            .voidFold(
              () => dialogFactory.createShortInfo(
                "No videos available.\nTry again later.", "Close",
                ModalDialog.ButtonColor.ORANGE
              ),
              f => f.onComplete(success => {
                // An ad that was watched grants fuel through gotFuel rather than a full refill,
                // and it closes the refill panel; when no video is available, a dialog says so.
                if (success) {
                  model.gotFuel();
                  levelSelect.hideRefillPanel();
                }
              })
            );
        else {
          Log.error($"Unknown mode '{refilled.mode}' for {refilled}!");
          return false;
        }
        return true;
      }
      return base.handleScreenEvent(evt);
    }

    /// <summary>
    /// Instead of loading the next level directly, this leaves the play screen and opens the info
    /// panel for the following level number.
    /// </summary>
    protected override void nextLevel() {
      sc.back();
      levelSelect.showLevelInfoPanel(selectedLevelNumber.next);
    }

    protected override bool loadSelectedLevel() {
      // The check is for exactly zero: the player is sent back to level select with the refill
      // panel open, and false is returned without calling the base load.
      var hasNoFuel = model.currentFuel.value == 0;
      if (hasNoFuel) {
        sc.backTo(screens.levelSelect);
        levelSelect.showRefillPanel();
        return false;
      }
      else {
        var load = base.loadSelectedLevel();
        // Fuel is used only when the base load reports success, so a failed load costs nothing.
        if (load) model.useFuel();
        return load;
      }
    }
  }
}
