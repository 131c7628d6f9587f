/*
 * Extends the shared purchase setup with a coin economy for worlds and cars. A world can be
 * unlocked for a limited time by watching a rewarded video, or permanently by spending coins after
 * a confirmation dialog. When coins fall short and billing is supported, the player is sent to the
 * coin shop with a world intent. After a coin pack is bought and its reward sequence ends, that
 * intent is pushed through onCoinsPurchased so the interrupted world purchase can resume.
 * Coin-pack buttons are wired only once billing is reported supported, and each pack's purchased
 * flag is added to the refs gathered by disableAdsRefs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using static Assets.Code.Screens.Dialog.ModalDialog;

namespace Assets.Code.Init {
  public class PurchasesInitPartFKRs : PurchasesInitPart {
    readonly ScreensBinding screens;
    readonly ScreensInitPartFKR screenInitPartFkr;
    readonly FKRsGameConfig gameConfig;
    readonly GameCoinsModel gameCoins;
    readonly GameCoinsView gameCoinsView;
    readonly List<IAPWithAmountAndExtraAmount> iapCoins;
    readonly BuyCoinsScreen buyCoinsScreen;
    readonly BuyBoxScreen buyBoxScreen;

    /// <summary>
    /// Emits the intent yielded at the end of a coin pack's reward sequence; the world coin flow
    /// listens for one event of it to finish a purchase that was stopped for lack of coins.
    /// </summary>
    readonly Subject<IScreenChangeIntent> onCoinsPurchased = new Subject<IScreenChangeIntent>();

    public PurchasesInitPartFKRs(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens,GameIAPs iaps, ITLPIAB iab, ScreensInitPartFKR screenInitPartFkr, UIClickForwarder noAds,
      IRxRef<bool> unlockedAll,
      ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics,
      FKRsGameConfig gameConfig, DialogFactory dialogFactory, GameCoinsModel gameCoins,
      GameCoinsView gameCoinsView, List<IAPWithAmountAndExtraAmount> iapCoins, BuyBoxScreen buyBoxScreen,
      BuyCoinsScreen buyCoinsScreen, Future<Unit> noAdsDisabled
    ) : base(
      cModels, wModels, adsF, screens, iaps, iab, screenInitPartFkr, noAds, unlockedAll, unlockScreens, buyWholeGameScreens,
      analytics, dialogFactory, noAdsDisabled
    ) {
      this.screens = screens;
      this.screenInitPartFkr = screenInitPartFkr;
      this.gameConfig = gameConfig;
      this.gameCoins = gameCoins;
      this.gameCoinsView = gameCoinsView;
      this.iapCoins = iapCoins;
      this.buyBoxScreen = buyBoxScreen;
      this.buyCoinsScreen = buyCoinsScreen;
    }

    public override void init() {
      base.init();
      // Testing shortcuts replace the configured world unlock duration with 60 * 10 = 600.
      var unlockTime = (TestingShortcuts.enabled ? 60 * 10 : gameConfig.generalKids.worldUnlockDuration);
      screens.worldUnlock.watchedIncentivized.subscribe(_ => {
        analytics.report(new AE_RVWatchedForWorld(selectedWorld.value.name));
        selectedWorld.value.unlockTimed(unlockTime);
        // Rewinds to world select before opening car select, so car select opens from world select
        // whatever screens were open in between.
        sc.backTo(screens.worldSelect);
        sc.changeScreen(screens.carSelect);
      });
      var screen = screens.worldUnlock;
      screen.buyWithCoins.gameObject.SetActive(true);
      var price = gameConfig.coins.worldCoinPrice;
      screen.coinPrice.text = price.ToString();
      // Holds the pending one-shot listener across clicks, so a later flow can drop one left
      // behind by an earlier flow.
      ISubscription resumeWorldPurchase = null;
      screen.buyWithCoins.onClick.subscribe(_ => {
        var world = selectedWorld.value;
        // Three outcomes: enough coins opens the confirmation dialog; too few coins with billing
        // offers to buy coins; too few coins without billing only shows information, since coins
        // cannot be bought.
        if (gameCoins.coins >= price) {
          buyWorld(world, price);
        }
        else if (lorvarelIab.billingSupported.value.flatten().isSome) {
          analytics.report(new AE_NotEnoughCoins("buying_world", selectedWorld.value.name));
          BuyBoxScreen.notEnoughCoinsDialog(dialogFactory).onComplete(result => {
            if (result) {
              // Listens for one event only, and drops the listener of an earlier flow left without
              // buying, so a coin purchase resumes at most one world purchase; coins are checked
              // again because the bought pack may still be too small.
              resumeWorldPurchase?.unsubscribe();
              resumeWorldPurchase = onCoinsPurchased.subscribeForOneEvent(intent => {
                foreach (var worldIntent in F.opt(intent as BuyWorldIntent)) {
                  if (gameCoins.coins >= price) buyWorld(worldIntent.world, price);
                }
              });
              sc.changeScreen(buyCoinsScreen, new BuyWorldIntent(world));        
            }
          });
        }
        else {
          BuyBoxScreen.notEnoughCoinsInfo(dialogFactory);  
        }
      });

      var carUnlockScreen = screens.carUnlock;
      carUnlockScreen.buyWithCoins.onClick.subscribe(_ => {
        // Ignores the click while the box screen is already active, so the screen is not changed
        // to again and its opening animation is not restarted.
        if (sc.active.value == screenInitPartFkr.buyBoxScreen) return;
        analytics.report(new AE_UIButtonClick("Lottery button", sc.active.value.analyticsScreenName));
        sc.changeScreen(buyBoxScreen);
        buyBoxScreen.showAnimated(carUnlockScreen.ChestImage.transform);
      });
    }

    /// <summary>
    /// Coins are only deducted when Yes is pressed. No and the dialog's fallback action share b_no,
    /// so both report a failed confirmation, and cancellable is false.
    /// </summary>
    void buyWorld(WorldModel world, int price)
    {
      Act<bool> reportAnalytics = success => analytics.report(new AE_WorldUnlockConfirmation(world.name, AE_WorldUnlockConfirmation.Method.Coins, success, price));
      var yes = new ButtonData(
        new ButtonCommonData("Yes", ButtonColor.GREEN), new BA_Code(() => {
          gameCoins.coins -= price;
          world.unlockPermanently();
          reportAnalytics(true);
          sc.backTo(screens.worldSelect);
          sc.changeScreen(screens.carSelect);
        })
      );

      var b_no = new BA_Code(() => reportAnalytics(false));
      var no = new ButtonData(new ButtonCommonData("No", ButtonColor.ORANGE), b_no);

      var buttons = new These<ButtonData, ButtonData>(yes, no);
      ModalDialog.run(
          $"Are you sure you want to spend {price} coins to buy this world?", buttons, dialogFactory.pool,
          b_no
          , cancellable: false
      );
    }

    protected override void onBillingSupported(
      ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      base.onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
      gameCoinsView.onBuyCoinsClicked.subscribe(_ => {
        if (sc.active.value != buyCoinsScreen) sc.changeScreen(buyCoinsScreen);
      });
      // The current culture's NumberFormat can be read-only, so a cloned, writable copy carries
      // the euro symbol.
      var euros = (NumberFormatInfo) CultureInfo.CurrentCulture.NumberFormat.Clone();
      euros.CurrencySymbol = "€";
      // iapCoins is indexed by button position, so it must hold at least as many packs as there
      // are buttons, in matching order; packs past the button count get no button.
      for (var i = 0; i < buyCoinsScreen.buttons.Count; i++) {
        var currentIap = iapCoins[i];
        var currentButton = buyCoinsScreen.buttons[i];
        var purchase = iab.getPurchase(iapCoins[i].skuForCurrentPlatform);
        // Shows a fallback price from euro cents until store details arrive, e.g. 199 cents
        // becomes 1.99 euros, in the current culture's currency format.
        currentButton.price.text = (currentIap.priceEuroCents / 100.0).ToString("C", euros);
        purchase.details.subscribe(skuOpt => {
          // Store details replace the fallback; if they arrive empty, the price text becomes
          // blank.
          currentButton.price.text = skuOpt.fold("", sku => sku.price);
        });
        currentButton.amount.text = $"{currentIap.amount}";
        // A pack with no extra amount shows no free text.
        currentButton.freeAmount.text = currentIap.extraAmount > 0 ? $"+ {currentIap.extraAmount} free!" : "";
        currentButton.button.onClick.subscribe(_ => {
          var future = purchaseItem(sc, useParentalGate, analytics, iab, currentIap.toPurchaseOrder, screens, dialogFactory);
          future.onComplete(success => {
            if (success) {
              // Saved coins rise as soon as the purchase succeeds, while the shown count waits
              // until the outer future of the reward sequence completes. The inner future then
              // gives the intent: the coin screen is left first, and only then is the intent
              // pushed to resume a world purchase.
              gameCoins.savedCoins += currentIap.totalAmount;
              buyCoinsScreen.coinsAcquired(currentIap.totalAmount).onComplete(f => {
                gameCoins.viewCoins = gameCoins.savedCoins;
                f.onComplete(intent => {
                  sc.back();
                  onCoinsPurchased.push(intent);
                });
              });
            }
          });
        });
      }
    }

    protected override IEnumerable<IRxVal<bool>> disableAdsRefs()
      => base.disableAdsRefs().Concat(iapCoins.Select(iap => lorvarelIab.getPurchase(iap.skuForCurrentPlatform).purchased));
  }
}
