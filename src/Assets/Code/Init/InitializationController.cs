/*
 * Runs game startup as a Unity coroutine, reporting each stage to stageReporting and yielding one
 * frame after starting most stages. It first merges two stored unlock flags into one reactive
 * unlockedAll flag. It then builds, in order, the core game object with purchase SKUs and
 * analytics, the models, a dialog factory, optional batch support and the ads subsystem. Finally
 * it passes all of these to the main controller for the build flavor. Each stage reads results of
 * the stages before it, so their order cannot be changed freely.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Code.Screens.Dialog.ModalDialog;
using F = com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Init {
  public static class InitializationController {
    public static System.Collections.IEnumerator init(
      StageReporting<InitStageName> stageReporting, Main main, bool isLevelTestMode, LORVARELGameLoader.IParseConfigsStageResult<GameConfigBase> parseConfigsStage,
      com.beltelor.LORVARELGame.LORVARELGame.AnalyticsDependencies analyticsDependencies, Option<GreedyGameLORVARELInit> ggInitOpt,
      ITiming timing, ILog log
    ) {
      // unlockedAll starts false and is only ever OR-ed with values from its two sources, so once
      // either reports true it stays true, e.g. purchased true then false leaves it true.
      var unlockedAll = RxRef.a(false);
      // With ALL_CONTENT_UNLOCKED defined this is a constant true ref and the "purchased-all"
      // player pref is never read.
      IRxRef<bool> purchasedAll =
      Defines.ALL_CONTENT_UNLOCKED
        ? RxRef.a(true)
        : PrefVal.player.boolean("purchased-all", false).toRxRef();
      // Stored as a player pref that defaults to false; the same ref is later handed to batch
      // support.
      var batchUnlockedAll = PrefVal.player.boolean("batch-unlocked-all", false).toRxRef();
      { // Unlock all
        purchasedAll.subscribe(b => unlockedAll.value |= b);
        batchUnlockedAll.subscribe(b => unlockedAll.value |= b);
      }

      var gameData = main.gameData;

      stageReporting.start(InitStageName.InitLORVARELGame);
      // Yielding null resumes the coroutine on the next frame, so the stage start is reported
      // before the synchronous work below runs.
      yield return null;

      // GreedyGame is used only when native ads are enabled in the game config; otherwise ggOpt
      // and ggManager are empty.
      var ggOpt =
        ggInitOpt.filter(_ => parseConfigsStage.gameCfg.common.nativeAdsEnabled);
      if (log.isDebug) log.debug($"{nameof(GreedyGameLORVARELManager)}: {ggOpt}");
      var ggManager = ggOpt.map(init => new GreedyGameLORVARELManager(init, main.gameData.greedyGame));

      // One SKU for the current platform per IAP in game data, e.g. three IAPs give three SKUs in
      // the same order.
      var skus = gameData.allIAPs().Select(iap => iap.iap.skuForPlatform(Application.platform)).ToImmutableArray();
      var lorvarelConfig = parseConfigsStage.lorvarelCfgSubsystem;
      // The config is passed as a future, so the game object can be built before that config has
      // resolved.
      var tlpgame = initLORVARELGame(lorvarelConfig.future, analyticsDependencies, timing, skus);

      initChartboost();

      stageReporting.finish(InitStageName.InitLORVARELGame);

      stageReporting.start(InitStageName.ModelsInit);
      yield return null;
      // Needs the iab and analytics of tlpgame, so it must come after initLORVARELGame.
      var modelsInitPart = new ModelsInitPart(gameData, tlpgame.iab, tlpgame.analytics, timing);
      var dialogFactory = new DialogFactory(main.canvasForeground, main.gameData.gamePrefabs.dialogPrefab);

      // DConsole
      registerToDConsole(main, log, dialogFactory);

      stageReporting.finish(InitStageName.ModelsInit);

      stageReporting.start(InitStageName.BatchInit);
      yield return null;
      // createBatchCfg gives an Option; BatchSupport.init runs only when a config is present,
      // leaving batchOpt empty otherwise.
      var batchOpt = BatchGameSupport.instance.createBatchCfg(
        modelsInitPart.wModels, batchUnlockedAll, tlpgame.analytics, dialogFactory
      ).map(BatchSupport.init);
      stageReporting.finish(InitStageName.BatchInit);

      stageReporting.start(InitStageName.LORVARELAdsInit);

      // Application.isEditor.opt gives the dialog-based editor ads only in the editor and nothing
      // on devices.
      var ads = parseConfigsStage.initLORVARELAds(
        tlpgame, timing.some(), Application.isEditor.opt(
          () => new GameEditorLORVARELAds(dialogFactory)
        ), log
      );

      var gameConfig = parseConfigsStage.gameCfg;
      // A value of 0 starts ads during loading; any other value skips tryInit here.
      if (gameConfig.init.initLORVARELAdsAtNthLevelLoad == 0) {
        if (log.isDebug) log.debug("Trying to init LORVARELAds at load");
        ads.tryInit();
      }

      stageReporting.finish(InitStageName.LORVARELAdsInit);

      // With the tlpgame_ads part enabled this is derived from the ads future and that object's
      // suicided flag through opt and toFuture; without it the future is already successful.
      var noAdsDisabled =
        Parts.tlpgame_ads
        ? ads.future.flatMap(a => a.suicided.opt(F.unit).toFuture())
        : Future.successful(F.unit);

      // Empty when there is no GreedyGame manager, so no logo replacement is passed on.
      var mainLogoTextureReplacement =
        ggManager.map(ggm => ggm.mainLogoF).extract();

      // Advanced and Pony get their own controllers and every other flavor falls to the FKRs one;
      // game data and config are cast to the types that controller expects.
      switch (FKRsGeneratedBuildInfo.flavor) {
        case GameFlavor.Advanced:
          // Yielding the controller's coroutine continues startup inside it.
          yield return MainControllerAdvanced.init(
            stageReporting, main.gameData.cast().to<DataForGameTypeAdvanced>(),
            main.screens, tlpgame.iab, main.rateUs, main.additionalButtonsPanel,
            main.background, main.noAds, isLevelTestMode, main.offerwallButtonPositions,
            main.menuTerrain, main.backgroundAudio, main.unlockScreens, main.unlockScreensWithAds,
            main.buyWholeGameScreens, unlockedAll, modelsInitPart, tlpgame.analytics,
            ads, batchOpt, lorvarelConfig, gameConfig.cast().to<AdvancedGameConfig>(),
            dialogFactory, noAdsDisabled, mainLogoTextureReplacement, ggManager
          );
          break;
        case GameFlavor.Pony:
          yield return MainControllerPony.init(
            stageReporting, main.gameData.cast().to<DataForGameTypePony>(),
            main.screens, tlpgame.iab, main.rateUs, main.additionalButtonsPanel,
            main.background, main.noAds, isLevelTestMode, main.offerwallButtonPositions,
            main.menuTerrain, main.backgroundAudio, main.unlockScreens, main.unlockScreensWithAds,
            main.buyWholeGameScreens, unlockedAll, modelsInitPart, tlpgame.analytics,
            ads, batchOpt, lorvarelConfig, gameConfig.cast().to<PonyGameConfig>(),
            dialogFactory, noAdsDisabled, mainLogoTextureReplacement, ggManager
          );
          break;
        default:
          yield return MainControllerFKRs.init(
            stageReporting, main.gameData.cast().to<Assets.Code.GameType.DataForGameTypeFKR>(),
            main.screens, tlpgame.iab, main.rateUs, main.additionalButtonsPanel,
            main.background, main.noAds, isLevelTestMode, main.offerwallButtonPositions,
            main.menuTerrain, main.backgroundAudio, main.unlockScreens, main.unlockScreensWithAds,
            main.buyWholeGameScreens, unlockedAll, modelsInitPart, tlpgame.analytics,
            ads, batchOpt, lorvarelConfig, gameConfig.cast().to<FKRsGameConfig>(),
            dialogFactory, noAdsDisabled, mainLogoTextureReplacement, ggManager
          );
          break;
      }
    }

    static void registerToDConsole(Main main, ILog log, DialogFactory dialogFactory) {
      // The handler runs on every console show, so the "Game" commands are registered again each
      // time it opens.
      DConsole.instance.onShow += dc => {
        var registrar = dc.registrarFor("Game");
        registrar.register($"Show {nameof(Screens.RateUs)}", () => main.rateUs.show(true));
        registrar.register("Short info dialog", () => dialogFactory.createShortInfo(
          "Works fine!", "Close", ModalDialog.ButtonColor.ORANGE, 200
        ));
        // The steps are declared in reverse order so each Next button can reference the step after
        // it; Close buttons carry a null action.
        registrar.register("Chained dialog", () => {
          var step5 = new System.Action<string>(input => ModalDialog.run(
            $"Step 5\n\n{input}",
            new ButtonData("Close", ButtonColor.GREEN, null).thiz().t(),
            dialogFactory.pool, BA_NoOp.instance, false
          ));
          // The text typed here is logged and then shown in step 5.
          var step4 = new System.Action(() => ModalInputDialog.runInput(
            "Step 4", "Input things",
            F.these(
              new ModalInputDialog.ButtonData("Close", ButtonColor.ORANGE, null),
              new ModalInputDialog.ButtonData(
                "Next", ButtonColor.GREEN, input => new BA_Code(() => {
                  log.debug($"Dialog input: {input}");
                  step5(input);
                })
              )
            ),
            dialogFactory.pool, BA_NoOp.instance, false
          ));
          var step3 = new System.Action(() => ModalDialog.run("Step 3", F.these(
            new ButtonData("Close", ButtonColor.ORANGE, null),
            new ButtonData("Next", ButtonColor.GREEN, new BA_Code(step4))
          ), dialogFactory.pool, BA_NoOp.instance, false));
          var step2 = new System.Action(() => ModalDialog.run("Step 2", F.these(
            new ButtonData("Close", ButtonColor.ORANGE, null),
            new ButtonData("Next", ButtonColor.GREEN, new BA_Code(step3))
          ), dialogFactory.pool, BA_NoOp.instance, false));
          ModalDialog.run("Step 1", F.these(
            new ButtonData("Close", ButtonColor.ORANGE, null),
            new ButtonData("Next", ButtonColor.GREEN, new BA_Code(step2))
          ), dialogFactory.pool, BA_NoOp.instance, false);
        });
      };
    }

    static com.beltelor.LORVARELGame.LORVARELGame initLORVARELGame(
      Future<LORVARELConfig> lorvarelConfig,
      com.beltelor.LORVARELGame.LORVARELGame.AnalyticsDependencies analyticsDependencies, ITiming timing,
      ImmutableArray<string> skus
    ) {
      // When no IAB options are available the game is built with DoNotInitializeInitData.
      var iabOptions = PurchasesInitPart.iabOptions().getOrElse(TLPIAB.DoNotInitializeInitData.instance);
      var res = new com.beltelor.LORVARELGame.LORVARELGame(false, lorvarelConfig, iabOptions, analyticsDependencies, skus, timing.some());
      // Sets the shared AnalyticsOnTrigger analytics to this instance, so it is set only after
      // this method returns.
      Assets.Code.Utils.AnalyticsOnTrigger.analytics = res.analytics;
      return res;
    }

    static void initChartboost() {
    }
  }
}
