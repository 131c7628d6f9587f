/*
 * Builds the startup coroutine for the pony game type, with no coin state and no currency screens.
 * It passes the base class's generic init three factories. The ads factory builds a plain
 * AdsInitPart. The screens factory calls ScreensInitPartPony.create with the ads part it is given.
 * The purchases factory builds its part from the screens part it receives. The unlockedAll flag
 * goes to both the screens and purchases parts, so the two share one unlock state.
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
using Assets.Code.GameType;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The generic arguments pick the plain ads part and the pony screens and purchases parts for the
  /// base init.
  /// </summary>
  public class MainControllerPony : MainController<AdsInitPart, ScreensInitPartPony, PurchasesInitPartPony> {
    /// <summary>
    /// Same inputs as the coin variant, except the config type.
    /// </summary>
    public static IEnumerator init(
      StageReporting<InitStageName> stageReporting, DataForGameTypePony gameData, ScreensBinding screens,
      ITLPIAB iab, RateUs rateUs, RectTransform additionalButtonsPanel, SpriteRenderer background, UIClickForwarder noAds, bool isLevelTestMode,
      OfferwallButtonPositions offerwall, Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      IRxRef<bool> unlockedAll, ModelsInitPart modelsInitPart, LORVARELAnalytics analytics,
      IDelayedInitSubsystem<LORVARELAds> ads, Option<BatchOps> batchOpt, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, PonyGameConfig gameConfig,
      DialogFactory dialogFactory, Future<Unit> noAdsDisabled, Future<Texture2D> mainLogoTextureReplacement, Option<GreedyGameLORVARELManager> greedyGameManager
    ) {
      // Unlike the coin variant, the ads part gets no world models and the purchases part gets no
      // game config; the screens part gets unlockedAll directly.
      return init(
        stageReporting, gameData, screens, background, menuTerrain, backgroundAudio, modelsInitPart,
        () => new AdsInitPart(
          offerwall, noAds, ads, analytics, unlockScreensWithAds, iab, lorvarelConfig.future,
          gameConfig,
          greedyGameManager
        ),
        (selectedWorld, adsPart) => ScreensInitPartPony.create(
          gameData, unlockedAll, modelsInitPart.wModels,
          screens, rateUs, additionalButtonsPanel,
          selectedWorld, isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens,
          analytics, iab, batchOpt, lorvarelConfig, gameConfig, dialogFactory,
          mainLogoTextureReplacement
        ),
        screensPart => new PurchasesInitPartPony(
          modelsInitPart.cModels, modelsInitPart.wModels, ads.future, screens, gameData.gameIAPs, iab,
          screensPart, noAds, unlockedAll, unlockScreens, buyWholeGameScreens, analytics,
          dialogFactory, noAdsDisabled
        )
      );
    }
  }
}
