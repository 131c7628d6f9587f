/*
 * Adds a daily world unlock to the base ad setup. After base.init runs, and only if the game
 * config enables day unlocks, one world is chosen by the local day of the year. That world gets a
 * timed unlock that lasts the seconds left until local midnight. Successive days step through
 * wModels in array order.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  public class AdsInitPartFKRs : AdsInitPart{
    readonly ImmutableArray<WorldModel> wModels;
    readonly FKRsGameConfig gameConfig;

    public AdsInitPartFKRs(
      OfferwallButtonPositions offerwall,
      UIClickForwarder noAds,
      ImmutableArray<WorldModel> wModels,
      IDelayedInitSubsystem<LORVARELAds> subsystem,
      LORVARELAnalytics analytics,
      ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds,
      ITLPIAB iab,
      Future<LORVARELConfig> lorvarelConfigF,
      FKRsGameConfig gameConfig,
      Option<GreedyGameLORVARELManager> greedyGameManager
    ) : base(
      offerwall, noAds, subsystem, analytics, unlockScreensWithAds, iab,
      lorvarelConfigF, gameConfig, greedyGameManager
    ) {
      this.wModels = wModels;
      this.gameConfig = gameConfig;
    }

    public override void init() {
      base.init();
      // The unlock runs after base.init, and only when generalKids.dayUnlocks is set.
      if (gameConfig.generalKids.dayUnlocks) doDayUnlocks(wModels);
    }
    
    static void doDayUnlocks(ImmutableArray<WorldModel> wModels) {
      var date = DateTime.Now;
      var dayOfYear = date.DayOfYear;
      // wModels must not be empty, or the modulo divides by zero. Example: day 45 with 4 worlds
      // picks index 45 % 4 = 1.
      var unlockIdx = dayOfYear % wModels.Length;
      var wModel = wModels[unlockIdx];
      // This counts whole seconds left in the local day. At 23:59:59 it gives 60-59 = 1. At
      // 00:00:00 it gives 60 + 59*60 + 23*3600 = 86400.
      var secsUntilMidnight = 60 - date.Second;
      secsUntilMidnight += (59 - date.Minute) * 60;
      secsUntilMidnight += (23 - date.Hour) * 60 * 60;
      wModel.unlockTimed(secsUntilMidnight);
    }
  }
}
