/*
 * Coin-reward result screen that adds a trophy multiplier based on the finishing place. On first
 * enable it records the winning box's background alpha and sibling index. Each refresh puts back
 * those values and everything else the outro changed before calling the base refresh, then picks
 * the trophy sprites. getRandomWinnings stores the place and rebuilds currency winnings with the
 * trophy's multiplier. Opening a currency box with a multiplier above 1 plays a particle flight
 * and a multiplier animation, then adds the extra coins. The outro shrinks and fades the box and
 * moves it behind the won buttons.
 */
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Forwarded {
  public class LevelFinishedScreenRC : LevelFinishedScreenWithCoins {
    [SerializeField]
    private WinningBoxRc winningBoxRc;

    [SerializeField]
    private System.Collections.Generic.List<UnityEngine.UI.Graphic> itemsToFadeOutOnOutro = new System.Collections.Generic.List<UnityEngine.UI.Graphic>();
    [SerializeField]
    private System.Collections.Generic.List<Transform> itemsToDisableOnOutro = new System.Collections.Generic.List<Transform>();

    private Option<FinishPlace> placeFinishedOpt = F.none<FinishPlace>();

    private int siblingIndex;
    private float backgroundAlpha;
    private bool captured;

    /// <summary>
    /// These are captured on the first enable and restored in refresh. They must be read before
    /// the outro changes them, or a changed value gets saved.
    /// </summary>
    protected override void OnEnable() {
      base.OnEnable();
      if (captured) return;
      captured = true;
      backgroundAlpha = winningBoxRc.background.color.a;
      siblingIndex = winningBoxRc.transform.GetSiblingIndex();
    }

    public override void refresh(
      LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
      Option<Tpl<GameCoinsModel, Currency.GameCoinsView>> gameCoinsTpl
    ) {
      // These resets undo the outro. It changes the box's sibling index, background alpha and
      // scale, fades the listed graphics, and hides the listed items.
      winningBoxRc.transform.SetSiblingIndex(siblingIndex);
      winningBoxRc.finishMultiplierParticle.gameObject.SetActive(false);
      winningBoxRc.background.applyAlpha(backgroundAlpha);
      winningBoxRc.amountAnimation.transform.localScale = Vector3.one;
      winningBoxRc.amountAnimation.gameObject.SetActive(true);
      foreach (var graphic in itemsToFadeOutOnOutro) {
        graphic.applyAlpha(1);
      }

      foreach (var item in itemsToDisableOnOutro) {
        item.gameObject.SetActive(true);
      }

      // The outro tweens the box down to 0.8, so its scale is put back to 1 here.
      winningBoxRc.transform.localScale = Vector3.one;

      // Restoring happens before the base refresh, and the place animations are hidden after it.
      base.refresh(levelId, data, advancedResult, gameCoinsTpl);
      winningBoxRc.placeMultiplierAnimation.gameObject.SetActive(false);
      winningBoxRc.placeTextAnimation.gameObject.SetActive(false);
      // When no trophy matches the place, the opened-box image is hidden. Otherwise it gets the
      // trophy sprite, and the multiplier image gets the trophy's multiplier sprite.
      foreach (var place in data.finishPlaceOpt) {
        winningBoxRc.trophies.trophyByPlace(place).voidFold(
            () => winningBoxRc.boxOpenCoins.enabled = false,
            trophy => {
              winningBoxRc.boxOpenCoins.sprite = trophy.trophySprite;
              winningBoxRc.placeMultiplierImage.sprite = trophy.multiplierSprite;
              winningBoxRc.boxOpenCoins.enabled = true;
            }
          );
      }
    }

    protected override Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
      uint finishedTimes, LevelFinishRewards rewards, System.Collections.Generic.List<CarsSkinModel> eligibleCars,
      int currencyWinnings, Option<FinishPlace> placeFinishedOpt
    ) {
      // Stored so openBox can show the place number later.
      this.placeFinishedOpt = placeFinishedOpt;
      var winning = base.getRandomWinnings(
        finishedTimes, rewards, eligibleCars, currencyWinnings, placeFinishedOpt
      );

      // Only currency winnings are rebuilt; car winnings are returned unchanged.
      foreach (var currency in winning.rightValue) {
        // With no place the base winning is kept. A place without a trophy gets multiplier 1. For
        // example, 100 coins with a x3 trophy becomes CurrencyWinnings(100, 3, denominator).
        return placeFinishedOpt.fold<Either<CarWinnings, CurrencyWinnings>>(winning, place => {
          return new Either<CarWinnings, CurrencyWinnings>(
              new CurrencyWinnings(
              currency.amount,
              winningBoxRc.trophies.trophyByPlace(place).fold(1, tr => tr.multiplier),
              winningBoxRc.denominator
            )
          );
        });
      }

      return winning;
    }

    protected override void currencyBoxOpened(CurrencyWinnings currency) {
      if (currency.placeCoinMultiplier > 1) {
        // The particles start at the first path point, so the flight begins there rather than
        // wherever they last stopped.
        winningBoxRc.trophyMultiplierParticles.transform.position = winningBoxRc.trophyParticlePositions[0].position;
        winningBoxRc.trophyMultiplierParticles.transform
                    .DOPath(winningBoxRc.trophyParticlePositions.map(pos => pos.position), 1.5f, PathType.CatmullRom)
                    .OnComplete(() => {
                      winningBoxRc.trophyMultiplierParticles.gameObject.SetActive(false);
                      winningBoxRc.finishMultiplierParticle.gameObject.SetActive(true);
                      winningBoxRc.finishMultiplierParticle.DORestart();
                      winningBoxRc.placeMultiplierAnimation.gameObject.SetActive(true);
                      winningBoxRc.placeMultiplierAnimation.DORestart(false);
                      // Waits for both the multiplier and place-text animations to finish before
                      // reversing the multiplier animation and counting the extra coins.
                      ASync.WithDelay(winningBoxRc.placeMultiplierAnimation.duration + winningBoxRc.placeTextAnimation.duration, () => {
                        winningBoxRc.placeMultiplierAnimation.DOPlayBackwards();
                        // Adds only the extra share, amount × (multiplier − 1); for 100 coins at
                        // x3 that adds 200.
                        currencyTarget += currency.amount * (currency.placeCoinMultiplier - 1);
                        // The counter tweens from the current value to the new target, and the
                        // base handling runs only when that tween ends.
                        numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, () => base.currencyBoxOpened(currency)));
                      });
                    });
        winningBoxRc.trophyMultiplierParticles.gameObject.SetActive(true);
      }
      else {
        // A multiplier of 1 or less skips the trophy effects.
        base.currencyBoxOpened(currency);
      }
    }

    protected override void openBox(
      bool closedBoxActive, bool forceOpenedBoxActive, bool glitterActive, float prizePopDelay
    ) {
      // Prevents the prize delay and place text from running twice.
      if (boxOpened) return;
      var prizeDelay = prizePopDelay;
      // Car winnings wait an extra place-text duration and hide the coin amount.
      if (winnings.isLeft) {
        prizeDelay += winningBoxRc.placeTextAnimation.duration;
        winningBoxRc.amountAnimation.gameObject.SetActive(false);
      }
      // The caller's flags are replaced with fixed ones; only the delay passes through.
      base.openBox(true, true, false, prizeDelay);
      foreach (var place in placeFinishedOpt) {
        winningBoxRc.placeText.text = place.place.ToString();
        winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
        winningBoxRc.placeTextAnimation.DORestart(false);
      }
    }

    protected override void outro() {
      // The outro runs once; refresh restores what it changes.
      if (outroStarted) return;
      outroStarted = true;
      winningBoxRc.transform.DOScale(0.8f, 0.4f);
      winningBoxRc.doubleAdAnimation.DOPlayBackwards();
      winningBoxRc.doubleUpAnimation.DOPlayBackwards();
      winningBoxRc.amountAnimation.DORestart(false);
      winningBoxRc.carButton.gameObject.SetActive(false);
      buttonDisable.gameObject.SetActive(false);
      setParticleSystemsActive(false);
      gameCoinsView.gameObject.SetActive(false);
      showButtons();
      foreach (var graphic in itemsToFadeOutOnOutro) {
        graphic.DOFade(0, 0.2f);
      }

      winningBoxRc.background.DOFade(0, 0.2f);
      foreach (var item in itemsToDisableOnOutro) {
        item.gameObject.SetActive(false);
      }

      // Later siblings draw on top in Unity UI, so this puts the box just behind the won buttons.
      // refresh moves it back to the index recorded on first enable.
      winningBoxRc.transform.SetSiblingIndex(winningBoxRc.wonButtons.transform.GetSiblingIndex() - 1);
    }
  }
}
