using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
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
using UnityEngine;

namespace Assets.Code.Init {
  public class MainController {
  }

  public class MainController<AdsPart, ScreensPart, PurchasesPart> : MainController
    where AdsPart : AdsInitPart
    where ScreensPart : ScreensInitPart
    where PurchasesPart : PurchasesInitPart
  {
    public delegate PurchasesPart CreatePurchasesPart(ScreensPart screensPart);
    public delegate ScreensPart CreateScreensPart(IRxRef<WorldModel> selectedWorld, AdsPart ads);

    protected static System.Collections.IEnumerator init(
      StageReporting<InitStageName> stageReporting,
      DataForGameType gameData, ScreensBinding screensBinding,
      SpriteRenderer background, Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
      ModelsInitPart modelsInitPart, Fn<AdsPart> createAdsPart,
      CreateScreensPart createScreensPart,
      CreatePurchasesPart createPurchasesPart
    ) {
      // The first world model is the initial selection, so wModels must not be empty or indexing
      // throws before any stage starts.
      var selectedWorld = RxRef.a(modelsInitPart.wModels[0]);
      // Each stage yields one frame after start so progress reporting can be shown before the
      // blocking init work runs.
      stageReporting.start(InitStageName.MainInitAds); yield return null;
      var ads = createAdsPart(); ads.init();
      stageReporting.finish(InitStageName.MainInitAds);

      stageReporting.start(InitStageName.MainInitScreens); yield return null;
      // Screens are built after ads.init() because they receive the initialised ads part.
      var screensPart = createScreensPart(selectedWorld, ads: ads); screensPart.init();
      stageReporting.finish(InitStageName.MainInitScreens);

      stageReporting.start(InitStageName.MainInitPurchases); yield return null;
      // Purchases depend on the screens part, so this stage must stay after screens.
      createPurchasesPart(screensPart: screensPart).init();
      stageReporting.finish(InitStageName.MainInitPurchases);

      stageReporting.start(InitStageName.MainInitRest); yield return null;

      var backgroundInst = F.none<GameObject>();
      selectedWorld.subscribe(w => {
        // Any previously instantiated background object is destroyed before switching worlds, so
        // only one clone exists at a time.
        foreach (var c in backgroundInst) Object.Destroy(c);
        backgroundInst = F.none<GameObject>();
        // Cleared first so a world with a GameObject background does not keep the previous world's
        // sprite visible.
        background.sprite = null;
        w.binding.backgroundEither.value.voidFold(
          sprite => background.sprite = sprite,
          go => {
            var clone = Object.Instantiate(go);
            // The clone is placed beside the background renderer, under the same parent, not
            // inside it.
            clone.transform.SetParent(background.transform.parent);
            backgroundInst = F.some(clone);
          }
        );
      });
      selectedWorld.subscribe(w => menuTerrain.TerrainMaterial = w.binding.terrain);
      selectedWorld.subscribe(w => {
        backgroundAudio.outputAudioMixerGroup = w.binding.backgroundAudioGroup;
        // The clip and volume come from game data, not the world, so they are only set when game
        // data provides a clip; the mixer group always follows the world.
        if (gameData.backgroundAudio) {
          backgroundAudio.clip = gameData.backgroundAudio;
          backgroundAudio.volume = gameData.backgroundAudioVolume;
        }
      });
      // Playback follows the music setting independently of world changes.
      Settings.musicEnabled.subscribe(on => {
        if (on) backgroundAudio.Play();
        else backgroundAudio.Stop();
      });

      // Start
      screensPart.sc.changeScreen(screensBinding.start, intent: null);
      stageReporting.finish(InitStageName.MainInitRest);
    }
  }

  /// <summary>
  /// Wires the generic startup to the advanced parts, passing each part's dependencies through
  /// factory delegates.
  /// </summary>
  public class MainControllerAdvanced : MainController<AdsInitPart, ScreensInitPartAdvanced, PurchasesInitPart> {
    public static System.Collections.IEnumerator init(
      StageReporting<InitStageName> stageReporting,
      DataForGameTypeAdvanced gameData, ScreensBinding screens,
      ITLPIAB iab, RateUs rateUs, RectTransform additionalButtonsPanel,
      SpriteRenderer background, UIClickForwarder noAds,
      bool isLevelTestMode, OfferwallButtonPositions offerwall,
      Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
      ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      IRxRef<bool> unlockedAll,
      ModelsInitPart modelsInitPart,
      LORVARELAnalytics analytics, IDelayedInitSubsystem<LORVARELAds> ads,
      Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      AdvancedGameConfig gameConfig,
      DialogFactory dialogFactory,
      Future<Unit> noAdsDisabled,
      Future<Texture2D> mainLogoTextureReplacement,
      Option<GreedyGameLORVARELManager> greedyGameManager
    ) {
      return init(
        stageReporting, gameData, screens, background, menuTerrain, backgroundAudio, modelsInitPart,
        createAdsPart: () => new AdsInitPart(offerwall, noAds, ads, analytics, unlockScreensWithAds, iab, lorvarelConfig.future, gameConfig, greedyGameManager),
        createScreensPart: (selectedWorld, adsPart) => new ScreensInitPartAdvanced(
          gameData, modelsInitPart.wModels, screens,
          rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode,
          adsPart, menuTerrain, buyWholeGameScreens,
          analytics, iab, batchOpt, lorvarelConfig, gameConfig, dialogFactory,
          mainLogoTextureReplacement
        ),
        createPurchasesPart: screensPart => new PurchasesInitPart(
          modelsInitPart.cModels, modelsInitPart.wModels,
          ads.future, screens, gameData.gameIAPs, iab, screensPart, noAds,
          unlockedAll, unlockScreens, buyWholeGameScreens, analytics, dialogFactory, noAdsDisabled
        )
      );
    }
  }
}
