/*
 * Sets up purchases for the pony variant, which has no coins. Once billing is reported supported,
 * the pony screen's buy-all button and taps on its locked items both start the base class's
 * buy-whole-game flow, with the locked-item tap also reporting a click event.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;

namespace Assets.Code.Init {
  public class PurchasesInitPartPony : PurchasesInitPart {
    /// <summary>
    /// Kept after construction because the pony screen is only wired once billing support is known.
    /// </summary>
    readonly ScreensInitPartPony screenInitPart;

    public PurchasesInitPartPony(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens,GameIAPs iaps, ITLPIAB iab, ScreensInitPartPony screenInitPart, UIClickForwarder noAds,
      IRxRef<bool> unlockedAll,
      ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, DialogFactory dialogFactory, Future<Unit> noAdsDisabled
    ) : base(
      cModels, wModels, adsF, screens, iaps, iab, screenInitPart, noAds, unlockedAll, unlockScreens, buyWholeGameScreens,
      analytics, dialogFactory,
      noAdsDisabled
    ) {
      this.screenInitPart = screenInitPart;
    }

    protected override void onBillingSupported(
      ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      // Runs the shared billing setup before adding the pony screen's handlers.
      base.onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
      var screen = screenInitPart.ponyScreen;
      screen.buyAll.onClick.subscribe(_ => buyAllClicked(iab));
      screen.onLockedItemClick.subscribe(_ => {
        // Reports the click without a screen name before starting the same flow as the buy-all
        // button.
        analytics.report(new AE_UIButtonClick("Pony Locked Item", null));
        buyAllClicked(iab);
      });
    }
  }
}
