using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// What a redeemed Batch code gives: each of its features is a world's name, which unlocks that
  /// world for good, or "unlock-all", which unlocks the whole game.
  /// </summary>
  public class BatchGameSupport {
    public static readonly BatchGameSupport instance = new BatchGameSupport();

    const string UNLOCK_ALL = "unlock-all";

    BatchGameSupport() {}

    public Option<BatchCfg> createBatchCfg(
      ImmutableArray<WorldModel> wModels, IRxRef<bool> batchUnlockedAll, LORVARELAnalytics analytics,
      DialogFactory dialogFactory
    ) => F.some(new BatchCfg(
      (code, features) => {
        foreach (var feature in features) {
          if (feature == UNLOCK_ALL) batchUnlockedAll.value = true;
          foreach (var world in wModels) {
            if (world.name == feature) world.unlockPermanently();
          }
        }
        analytics.report(new AE_BatchRedeem(code, F.none<string>()));
        dialogFactory.createShortInfo("Code redeemed!");
      },
      (code, reason) => {
        analytics.report(new AE_BatchRedeem(code, F.some(reason)));
        dialogFactory.createShortInfo("This code is not valid.");
      }
    ));
  }
}
