/*
 * Config of the FKRs flavor: the shared base sections plus kid unlock rules, coin prices and
 * level-finish rewards. The static parser builds it from a fetched config section by section, and
 * DefaultGameConfigs.fkrs builds the same shape when nothing was fetched.
 */
using Assets.Code.Configuration.CoinsSettings;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>The FKRs flavor's settings: unlocks for kids, coin prices and the rewards of a won level.</summary>
  public class FKRsGameConfig : GameConfigBase {
    /// <summary>
    /// Parsed from the general-kids section.
    /// </summary>
    public class GeneralKids {
      /// <summary>Each day one more world is open until midnight.</summary>
      public readonly bool dayUnlocks;
      /// <summary>Seconds a world stays open after a rewarded video.</summary>
      public readonly int worldUnlockDuration;

      public GeneralKids(bool dayUnlocks, int worldUnlockDuration) {
        this.dayUnlocks = dayUnlocks;
        this.worldUnlockDuration = worldUnlockDuration;
      }
    }

    /// <summary>
    /// Parsed from the coins section; the lottery prices come from its nested lottery subsection.
    /// </summary>
    public class Coins {
      public readonly int worldCoinPrice;
      public readonly Lottery lottery;

      public Coins(int worldCoinPrice, Lottery lottery) {
        this.worldCoinPrice = worldCoinPrice;
        this.lottery = lottery;
      }
    }

    public readonly GeneralKids generalKids;
    public readonly Coins coins;
    /// <summary>
    /// Filled from the config's level-finish section through the shared level-finish-rewards
    /// parser.
    /// </summary>
    public readonly LevelFinishRewards levelFinishSettings;

    public FKRsGameConfig(
      General general, Init init, Common common, RateUs rateUs,
      GeneralKids generalKids, Coins coins, LevelFinishRewards levelFinishSettings
    ) : base(general, init, common, rateUs) {
      this.generalKids = generalKids;
      this.coins = coins;
      this.levelFinishSettings = levelFinishSettings;
    }

    /// <summary>
    /// Each section is read by its own key. The world unlock duration comes from
    /// world-unlock-duration-seconds, which is an integer count of seconds.
    /// </summary>
    public static readonly Fn<IConfig, FKRsGameConfig> parser = cfg => new FKRsGameConfig(
      cfg.get("general", GameConfigParsers.general), cfg.get("init", GameConfigParsers.init),
      cfg.get("common", GameConfigParsers.common), cfg.get("rate-us", GameConfigParsers.rateUs),
      cfg.get("general-kids", c => new GeneralKids(c.getBool("day-unlocks"), c.getInt("world-unlock-duration-seconds"))),
      cfg.get("coins", c => new Coins(
        c.getInt("world-coin-price"),
        c.get("lottery", l => new Lottery(l.getInt("box-price"), l.getInt("additional-car-price")))
      )),
      cfg.get("level-finish", GameConfigParsers.levelFinishRewards)
    );
  }
}
