using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;

namespace Assets.Code.Init {
  /// <summary>
  /// Purchase wiring shared by every flavor: the whole game, no ads, a world or a car through the
  /// store, and what a purchase unlocks. The Advanced flavor uses it as it is.
  /// </summary>
  public class PurchasesInitPart {
    /// <summary>The pref InitializationController reads at start: the whole game was bought.</summary>
    const string PURCHASED_ALL = "purchased-all";
    /// <summary>The app's licence key from the store's console; the store stand-in takes any.</summary>
    const string STORE_PUBLIC_KEY = "";

    readonly ImmutableArray<CarsSkinModel> cModels;
    readonly ImmutableArray<WorldModel> wModels;
    readonly Future<LORVARELAds> adsF;
    readonly ScreensBinding screens;
    readonly GameIAPs iaps;
    readonly ScreensInitPart screensPart;
    readonly UIClickForwarder noAds;
    readonly IRxRef<bool> unlockedAll;
    readonly ImmutableArray<ItemUnlockScreen> unlockScreens;
    readonly ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens;
    readonly Future<Unit> noAdsDisabled;
    protected readonly ITLPIAB lorvarelIab;
    protected readonly LORVARELAnalytics analytics;
    protected readonly DialogFactory dialogFactory;

    protected ScreenController sc => screensPart.sc;
    protected IRxRef<WorldModel> selectedWorld => screensPart.selectedWorld;
    protected bool useParentalGate => screensPart.useParentalGate;

    public PurchasesInitPart(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens, GameIAPs iaps, ITLPIAB iab, ScreensInitPart screensPart, UIClickForwarder noAds,
      IRxRef<bool> unlockedAll,
      ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, DialogFactory dialogFactory, Future<Unit> noAdsDisabled
    ) {
      this.cModels = cModels;
      this.wModels = wModels;
      this.adsF = adsF;
      this.screens = screens;
      this.iaps = iaps;
      lorvarelIab = iab;
      this.screensPart = screensPart;
      this.noAds = noAds;
      this.unlockedAll = unlockedAll;
      this.unlockScreens = unlockScreens;
      this.buyWholeGameScreens = buyWholeGameScreens;
      this.analytics = analytics;
      this.dialogFactory = dialogFactory;
      this.noAdsDisabled = noAdsDisabled;
    }

    public virtual void init() {
      // The whole game, once bought, stays unlocked from the next start on through the pref.
      lorvarelIab.getPurchase(iaps.allContent.skuForCurrentPlatform).purchased.subscribe(purchased => {
        if (!purchased) return;
        PrefVal.player.boolean(PURCHASED_ALL, false).value = true;
        unlockedAll.value = true;
      });
      unlockedAll.subscribe(all => {
        if (!all) return;
        foreach (var world in wModels) world.unlockPermanently();
        foreach (var car in cModels) car.unlockPermanently();
      });

      foreach (var purchased in disableAdsRefs()) {
        purchased.subscribe(p => { if (p) adsF.onComplete(ads => ads.suicide()); });
      }
      noAdsDisabled.onComplete(_ => {
        foreach (var screen in unlockScreens) screen.disableNoAds();
        screens.worldSelect.disableNoAds();
      });

      lorvarelIab.billingSupported.onComplete(iabOpt => {
        foreach (var iab in iabOpt) {
          onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
        }
      });
    }

    /// <summary>Shows the prices and wires the buy buttons, once the store supports billing.</summary>
    protected virtual void onBillingSupported(
      ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      // On iOS purchases are restored only when the player asks, in the settings.
      if (AppUtils.targetPlatform != AppTargetPlatform.iOS) iab.restorePurchases();

      var allContent = iab.getPurchase(iaps.allContent.skuForCurrentPlatform);
      foreach (var screen in unlockScreens) screen.setAllContentPrice(allContent);
      unlockedAll.subscribe(all => screensPart.buyAllSetActive(!all, !all, buyWholeGameScreens, screens));
      foreach (var screen in buyWholeGameScreens) {
        screen.buyAllContent.onClick.subscribe(_ => buyAllClicked(iab));
      }

      screens.noAds.setItemPrice(iab.getPurchase(iaps.noAds.skuForCurrentPlatform));
      noAds.onClick.subscribe(_ => sc.changeScreen(screens.noAds));
      screens.noAds.buyOneItem.onClick.subscribe(_ => buy(iab, iaps.noAds.toPurchaseOrder));
      screens.worldUnlock.buyOneItem.onClick.subscribe(_ => {
        var world = selectedWorld.value;
        buy(iab, new PurchaseOrder(world.purchaseInfo.sku, world.name));
      });
      screens.carUnlock.buyOneItem.onClick.subscribe(_ => {
        foreach (var car in screensPart.selectedCar) buy(iab, car.iapData.toPurchaseOrder);
      });
    }

    /// <summary>Purchases any of which turns the ads off.</summary>
    protected virtual IEnumerable<IRxVal<bool>> disableAdsRefs() => new[] {
      lorvarelIab.getPurchase(iaps.noAds.skuForCurrentPlatform).purchased,
      lorvarelIab.getPurchase(iaps.allContent.skuForCurrentPlatform).purchased
    };

    protected void buyAllClicked(ITLPSupportedIAB iab) => buy(iab, iaps.allContent.toPurchaseOrder);

    /// <summary>A purchase made on an unlock screen leaves that screen once paid.</summary>
    void buy(ITLPSupportedIAB iab, PurchaseOrder order) =>
      purchaseItem(sc, useParentalGate, analytics, iab, order, screens, dialogFactory).onComplete(paid => {
        if (paid && sc.active.value is ItemUnlockScreen) sc.back();
      });

    /// <summary>
    /// Buys the item, behind the parental gate when asked. Completes with whether it was paid; a
    /// failed gate never completes it.
    /// </summary>
    public static Future<bool> purchaseItem(
      ScreenController sc, bool parentalGate, LORVARELAnalytics analytics, ITLPSupportedIAB iab,
      PurchaseOrder order, ScreensBinding screens, DialogFactory dialogFactory
    ) => parentalGate
      ? Future<bool>.async(p => sc.changeScreen(
        screens.parentalGate.init(() => purchase(iab, order, dialogFactory).onComplete(p.complete))
      ))
      : purchase(iab, order, dialogFactory);

    static Future<bool> purchase(ITLPSupportedIAB iab, PurchaseOrder order, DialogFactory dialogFactory) {
      var paid = iab.purchase(order);
      paid.onComplete(p => { if (!p) dialogFactory.createShortInfo("Purchase failed."); });
      return paid;
    }

    /// <summary>How the game's IAB starts: with the app's store key.</summary>
    public static Option<IABInitData> iabOptions() => F.some(new IABInitData(STORE_PUBLIC_KEY));
  }
}
