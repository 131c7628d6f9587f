/*
 * Runs the reward box of a level finish screen. For a won level, refresh rolls either a locked car
 * or a coin amount and resets the round's flags. Update waits until numbers is empty, pops the box
 * in, and opens it 1.5 seconds later. Opening reveals the car, or counts coins up and may offer an
 * ad to double them; startTransfer then credits the wallet while coins fly to its icon. Every path
 * ends in outro, which hides the box and shows the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Assets.Code.Models;
using UnityEngine.UI;
using Random = System.Random;

namespace Assets.Code.Screens.Forwarded {
  public class LevelFinishedScreenWithCoins : LevelFinishedScreen {
    [SerializeField] UIClickForwarder box;
    [SerializeField] protected WinningsBox winningsBox;
    [SerializeField] protected UIEventsHack buttonDisable;
    [SerializeField] GameObject coinPrefab;
    Option<CoinTransferAnimation> coinTransferAnimation;
    /// <summary>
    /// The coin count shown in the box; the subscription in init writes every change to the coin
    /// text.
    /// </summary>
    protected readonly RxRef<int> currencyCurrent = new RxRef<int>(0);
    protected int currencyTarget = 0;
    private readonly Random random = new Random();
    private GameCoinsModel gameCoins;
    protected GameCoinsView gameCoinsView;
    private Vector3 carButtonScale;

    public struct CarWinnings {
      public readonly CarsSkinModel car;

      public CarWinnings(CarsSkinModel car) {
        this.car = car;
      }
    }

    public struct CurrencyWinnings {
      public readonly int amount;
      public readonly int placeCoinMultiplier;

      public CurrencyWinnings(int amount) {
        this.amount = amount;
        placeCoinMultiplier = 1;
      }

      /// <summary>
      /// amount becomes the input divided by denominator, rounded to the nearest int: 100 with a
      /// denominator of 3 gives 33. The multiplier is kept as given.
      /// </summary>
      public CurrencyWinnings(int amount, int multiplier, int denominator) {
        this.amount = amount;
        placeCoinMultiplier = multiplier;
        this.amount = Mathf.RoundToInt(amount / (float) denominator);
      }
    }

    protected Either<CarWinnings, CurrencyWinnings> winnings;
    private bool levelWon;
    /// <summary>
    /// Round flags, cleared by refresh for each won level. boxShown stops Update from popping the
    /// box twice, transfer lets startTransfer run only once, and boxOpened and outroStarted guard
    /// their methods in the same way.
    /// </summary>
    private bool boxShown = false;
    private bool doubleUp = false;
    private bool transfer = false;
    protected bool boxOpened = false;
    protected bool outroStarted;

    protected override void init() {
      base.init();
      numbers = new List<LevelFinishedScreen.LinearTweenData>();
      carButtonScale = winningsBox.carButton.transform.localScale;
      box.onClick.subscribe(_ => openBox(false, false, true, 0));
      currencyCurrent.subscribe(v => winningsBox.coinAmountText.text = v.ToString());
      // The button hides as soon as it is pressed. With no ad result the transfer starts at once;
      // a failed ad transfers after 0.5 seconds. A watched ad plays the double-up animation,
      // doubles the target and counts up to it, then reverses the animation and transfers.
      winningsBox.doubleCoins.onClick.subscribe(unit => {
        winningsBox.doubleCoins.gameObject.SetActive(false);
        showIncentivizedAd().onComplete(result => {
          if (result.isSome) {
            result.get.onComplete(success => {
              if (success) {
                doubleUp = true;
                winningsBox.doubleUpAnimation.gameObject.SetActive(true);
                winningsBox.doubleUpAnimation.DORestart();
                ASync.WithDelay(winningsBox.doubleUpAnimation.duration, () => {
                  // For example, a target of 60 becomes 120, and the count runs from the shown
                  // value to 120.
                  currencyTarget *= 2;
                  numbers.Add(new LevelFinishedScreen.LinearTweenData(currencyCurrent, currencyTarget, () => {
                    doubleUp = false;
                    winningsBox.doubleUpAnimation.DOPlayBackwards();
                    ASync.WithDelay(winningsBox.doubleUpAnimation.duration, startTransfer, null,
                      TimeScale.Unity);
                  }));
                }, null, TimeScale.Unity);
              }
              else {
                 ASync.WithDelay(0.5f, startTransfer, null, TimeScale.Unity); 
              }
            });
          } else {
            startTransfer();
          }
        });
      });
      winningsBox.boxOpenCoins.gameObject.uiClick().subscribe(_ => {
        // Tapping the coins skips the ad offer, but not while a count or the doubling is still
        // running. startTransfer still does nothing until transfer has been enabled.
        if(numbers.Count > 0 || doubleUp)
          return;

        winningsBox.doubleCoins.gameObject.SetActive(false);
        startTransfer();
      });
    }

    protected override ScreenEvent onHomeClicked {
      get { return ScreenEventCarSelectClicked.instance; }
    }

    protected void startTransfer() {
      // The flag is cleared first, so the wallet is credited only once even when several paths
      // call this method.
      if (transfer) {
        transfer = false;
        // The wallet receives the shown value, including any doubling; the count then runs down to
        // zero and calls outro.
        gameCoins.coins += currencyCurrent.value;
        coinTransferAnimation = coinTransferAnimation ||
                                new CoinTransferAnimation(transform, coinPrefab,
                                  () => gameCoinsView.iconPosition).some();
        var numberTween = new LinearTweenData(currencyCurrent, 0, outro);
        numbers.Add(numberTween);
        foreach (var ct in coinTransferAnimation) ct.spawnNewCoins(15, numberTween.duration);
      }
    }

    protected void setParticleSystemsActive(bool value) {
      try {
        winningsBox.openingFlash.gameObject.SetActive(value);
        winningsBox.openingFlashBang.gameObject.SetActive(value);

        if (value) {
          winningsBox.openingFlash.Play();
          winningsBox.openingFlashBang.Play();
        }
        else {
          winningsBox.openingFlash.Stop();
          winningsBox.openingFlashBang.Stop();
        }
      }
      catch (Exception e) {
        // Logs whether winningsBox is null and the bool value of this screen together with the
        // exception, instead of rethrowing it.
        Log.error($"Error when activating/deactivating particles {nameof(winningsBox)} {winningsBox == null}" +
                  $", LevelFinishedScreenWithCoins {(bool) this}", e);
      }
    }

    protected virtual void openBox(bool closedBoxActive, bool forceOpenedBoxActive, bool glitterActive,
      float prizePopDelay) {
      // Both the box click and Update's timer call this method; the flag lets only the first call
      // run.
      if (boxOpened) return;
      boxOpened = true;

      setParticleSystemsActive(true);

      ASync.WithDelay(0.25f, () => {
        winningsBox.boxClosed.gameObject.SetActive(closedBoxActive);
        winningsBox.glitter.gameObject.SetActive(glitterActive);
        winningsBox.openingFlashBang.gameObject.SetActive(glitterActive);
        winningsBox.glitter.Play();
        if (forceOpenedBoxActive) winningsBox.boxOpenCoins.gameObject.SetActive(true);

        ASync.WithDelay(prizePopDelay, () => {
          // A car is shown, then unlocked and followed by outro after 1.5 seconds. Coins show the
          // open box and the wallet view and count up to the target; currencyBoxOpened then
          // decides how the transfer starts.
          winnings.voidFold(car => {
            winningsBox.carButton.gameObject.SetActive(true);
            ASync.WithDelay(1.5f, () => {
              car.car.unlockPermanently();
              outro();
            }, null, TimeScale.Unity);
          }, currency => {
            winningsBox.boxOpenCoins.gameObject.SetActive(true);
            gameCoinsView.gameObject.SetActive(true);
            currencyTarget = currency.amount;
            numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, () => currencyBoxOpened(currency)));
          });
        }, null, TimeScale.Unity);
      }, null, TimeScale.Unity);
    }

    protected virtual void currencyBoxOpened(CurrencyWinnings currency) {
      Action enableTransfer = () => transfer = true;
      // When an ad is on offer, the transfer is enabled only after the offer animation ends, so an
      // earlier coin tap does nothing. Without an ad, the transfer starts by itself two seconds
      // later.
      if (gameCoins.incentivizedAdAvailable.value) {
        winningsBox.doubleCoins.gameObject.SetActive(true);
        winningsBox.doubleAdAnimation.DORestart(false);
        ASync.WithDelay(winningsBox.doubleAdAnimation.duration, enableTransfer, null, TimeScale.Unity);
      }
      else {
        enableTransfer();
        ASync.WithDelay(2, startTransfer, null, TimeScale.Unity);
      }
    }

    private ISubscription lastsub;
    private bool particlesAnimating;

    protected virtual void outro() {
      // Called from the car timer, the car button and the end of the coin count-down; only the
      // first call runs.
      if (outroStarted) return;
      outroStarted = true;

      winningsBox.boxPopAnimation.DOPlayBackwards();
      // handleBack swallows back presses while this is true, until the reverse pop animation
      // finishes.
      particlesAnimating = true;

      ASync.WithDelay(winningsBox.boxPopAnimation.duration, () => {
        particlesAnimating = false;
        winningsBox.doubleUpAnimation.gameObject.SetActive(false);
        winningsBox.gameObject.SetActive(false);
        winningsBox.carButton.gameObject.SetActive(false);
        buttonDisable.gameObject.SetActive(false);
        setParticleSystemsActive(false);
        winningsBox.glitter.gameObject.SetActive(false);
        winningsBox.glitter.Stop();
        gameCoinsView.gameObject.SetActive(false);
        showButtons();
      }, null, TimeScale.Unity);
    }

    /// <summary>
    /// A car is won when a locked car remains and either finishedTimes is in the guaranteed list or
    /// a roll in [0,1) is at most baseCarWinningChance. The car is drawn uniformly from
    /// eligibleCars; otherwise the coin amount is returned with a multiplier of 1.
    /// </summary>
    protected virtual Either<CarWinnings, CurrencyWinnings> getRandomWinnings(uint finishedTimes,
      LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, int currencyWinnings,
      Option<FinishPlace> placeFinishedOpt) {
      if (eligibleCars.Count > 0 && (
            rewards.guaranteedCarWinningAfter.Contains(finishedTimes)
            || random.NextDouble() <= rewards.baseCarWinningChance)
      ) {
        return new Either<CarWinnings, CurrencyWinnings>(
          new CarWinnings(eligibleCars[random.Next(0, eligibleCars.Count)])
        );
      } else return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(currencyWinnings));
    }

    /// <summary>
    /// Floors distance times coinsPerUnit times one plus a random bonus drawn from randomBar. For
    /// example, a distance of 100, 0.5 coins per unit and a bonus of 0.2 give 60.
    /// </summary>
    private int generateCurrencyWinnings(float distance, LevelFinishRewards rewards) {
      return Mathf.FloorToInt(
        distance * rewards.coinsPerUnit * (1 + random.nextFloat(rewards.randomBar.from, rewards.randomBar.to))
      );
    }

    private void hideAll() {
      buttonDisable.gameObject.SetActive(false);
      winningsBox.boxClosed.gameObject.SetActive(false);
      winningsBox.boxOpenCoins.gameObject.SetActive(false);
      winningsBox.gameObject.SetActive(false);
      winningsBox.doubleCoins.gameObject.SetActive(false);
    }

    public override void refresh(LevelId levelId, LevelCompletedData data,
      Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl) {
      base.refresh(levelId, data, advancedResult, gameCoinsTpl);
      // Expects the tuple to hold a value; both parts are kept for the wallet credit and the
      // wallet view.
      gameCoins = gameCoinsTpl.get._1;
      gameCoinsView = gameCoinsTpl.get._2;

      hideAll();

      levelWon = data.won;
      int currencyWinnings = 0;
      if (levelWon) {
        var rewards = ((FKRsGameConfig) gameConfig).levelFinishSettings;
        var eligibleCars = world.carsSkinModels.Where(c => !c.isUnlocked.value).ToList();
        currencyWinnings = generateCurrencyWinnings(data.distance, rewards);
        winnings = getRandomWinnings(data.finishedTimes.value, rewards, eligibleCars, currencyWinnings,
          data.finishPlaceOpt);
        winnings.voidFold(car => {
            winningsBox.carButton.setModel(car.car);
            // Shows the car 1.9 times its own size.
            winningsBox.carButton.transform.localScale = carButtonScale * 1.9f;
            // Drops the previous round's handler so that a click unlocks only the current car; the
            // new handler also removes itself after one click.
            lastsub?.unsubscribe();
            lastsub = winningsBox.carButton.gameObject.uiClick().subscribe((unit, sub) => {
              car.car.unlockPermanently();
              sub.unsubscribe();
              outro();
            });
          },
          currency => {
            currencyTarget = currency.amount;
          });
        // The closed box is made visible, but the box container stays hidden until Update pops it
        // in.
        buttonDisable.gameObject.SetActive(true);
        winningsBox.boxClosed.gameObject.SetActive(true);
        winningsBox.boxOpenCoins.gameObject.SetActive(false);
        winningsBox.gameObject.SetActive(false);
        boxShown = doubleUp = transfer = outroStarted = boxOpened = false;
      }

      refreshTimers(data, currencyWinnings);

      if (levelWon) {
        // On a win, the buttons appear later, from outro.
        showInterstitialAd();
      } else {
        showInterstitialAndButtons();
      }
    }

    public override void Update() {
      base.Update();
      if (boxOpened) {
        // Turns the shine 15 degrees per second about the z axis.
        winningsBox.spinningShine.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15);
      }

      if (!boxShown && levelWon && numbers.Count == 0) {
        winningsBox.gameObject.SetActive(true);
        winningsBox.boxPopAnimation.DORestart(false);
        boxShown = true;
        particlesAnimating = true;
        ASync.WithDelay(1.5f, () => {
          openBox(false, false, true, 0);
          particlesAnimating = false;
        }, null, TimeScale.Unity);
      }
    }

    public override bool handleBack() {
      // Back presses are consumed and ignored while the box pops in and while it pops out.
      if (particlesAnimating)
        return true;

      return base.handleBack();
    }
  }
}
