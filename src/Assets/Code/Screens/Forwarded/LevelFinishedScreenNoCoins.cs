/*
 * Result screen without coin rewards: after the base refresh it starts the timers and reveals the
 * buttons, and home leads to car select.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  public class LevelFinishedScreenNoCoins : LevelFinishedScreen {
    [SerializeField]
    private float starAnimationsDuration = 1f;

    protected override ScreenEvent onHomeClicked => ScreenEventCarSelectClicked.instance;

    public override void refresh(
      LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
      Option<Tpl<GameCoinsModel, Currency.GameCoinsView>> gameCoinsTpl
    ) {
      base.refresh(levelId, data, advancedResult, gameCoinsTpl);
      // The second value grows with coins; 3 coins gives 20 + 15 = 35.
      refreshTimers(data, 20 + 5 * data.coins);
      // On a win the buttons and interstitial wait starAnimationsDuration so the stars can animate
      // first; a loss shows them at once.
      if (data.won) {
        ASync.WithDelay(starAnimationsDuration, showInterstitialAndButtons);
      }
      else {
        showInterstitialAndButtons();
      }
    }
  }
}
