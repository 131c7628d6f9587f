/*
 * Fallback configs for each game flavor, built from shared general, init, common and rate-us
 * sections. Every member is an expression-bodied property, so each read builds fresh objects
 * instead of handing out one shared instance.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Configuration.CoinsSettings;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  /// <summary>The configs used when none could be fetched.</summary>
  public static class DefaultGameConfigs {
    /// <summary>
    /// Banners show on the five listed screens; the offerwall shows only on the start screen, with
    /// default options.
    /// </summary>
    static GameConfigBase.General general => new GameConfigBase.General(
      alwaysRefreshBanner: false,
      showBannerScreens: ImmutableArray.Create(
        ScreensEnum.Start, ScreensEnum.WorldSelect, ScreensEnum.CarSelect, ScreensEnum.LevelSelect, ScreensEnum.LevelFinished
      ),
      showOfferwallScreens: new Dictionary<ScreensEnum, ShowOfferwallScreenOpts> {
        { ScreensEnum.Start, new ShowOfferwallScreenOpts() }
      }
    );

    // Config and ads start at load.
    static GameConfigBase.Init init => new GameConfigBase.Init(0, 0);
    static GameConfigBase.Common common => new GameConfigBase.Common(nativeAdsEnabled: true);
    /// <summary>
    /// Ten minutes: 10 * 60 = 600 seconds.
    /// </summary>
    static GameConfigBase.RateUs rateUs => new GameConfigBase.RateUs(Duration.fromSeconds(10 * 60));

    /// <summary>
    /// Worlds are not opened day by day. A world stays open 60 * 60 = 3600 seconds after a video, a
    /// world costs 1000 coins and a lottery box costs 250.
    /// </summary>
    public static FKRsGameConfig fkrs => new FKRsGameConfig(
      general, init, common, rateUs,
      new FKRsGameConfig.GeneralKids(dayUnlocks: false, worldUnlockDuration: 60 * 60),
      new FKRsGameConfig.Coins(worldCoinPrice: 1000, lottery: new Lottery(boxPrice: 250, additionalCarPrice: 500)),
      new LevelFinishRewards(
        guaranteedCarWinningAfter: ImmutableArray.Create<uint>(1, 5),
        baseCarWinningChance: .1f, coinsPerUnit: .1f, randomBar: new LevelFinishRewards.Range(0, .5f)
      )
    );

    /// <summary>
    /// The pony flavor needs only the shared sections.
    /// </summary>
    public static PonyGameConfig pony => new PonyGameConfig(general, init, common, rateUs);

    // One fuel comes back every 5 minutes.
    public static AdvancedGameConfig advanced => new AdvancedGameConfig(
      general, init, common, rateUs,
      new AdvancedSettings(maxFuel: 5, fuelWait: Duration.fromSeconds(5 * 60), freeRefills: false)
    );
  }
}
