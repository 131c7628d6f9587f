using System;
using System.Linq;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>
  /// The parsers of the parts the flavors share. A missing key or a wrong value throws, and the
  /// loader then keeps the flavor's default config.
  /// </summary>
  static class GameConfigParsers {
    public static readonly Fn<IConfig, GameConfigBase.General> general = cfg => new GameConfigBase.General(
      cfg.getBool("always-refresh-banner"),
      cfg.getStringList("show-banner-screens").Select(screen).ToImmutableArray(),
      cfg.getStringList("show-offerwall-screens").ToDictionary(screen, _ => new ShowOfferwallScreenOpts())
    );

    public static readonly Fn<IConfig, GameConfigBase.Init> init = cfg => new GameConfigBase.Init(
      (uint) cfg.getInt("init-config-at-nth-level-load"), (uint) cfg.getInt("init-ads-at-nth-level-load")
    );

    public static readonly Fn<IConfig, GameConfigBase.Common> common =
      cfg => new GameConfigBase.Common(cfg.getBool("native-ads-enabled"));

    public static readonly Fn<IConfig, GameConfigBase.RateUs> rateUs =
      cfg => new GameConfigBase.RateUs(Duration.fromSeconds(cfg.getFloat("delay-seconds")));

    public static readonly Fn<IConfig, LevelFinishRewards> levelFinishRewards = cfg => new LevelFinishRewards(
      cfg.getIntList("guaranteed-car-winning-after").Select(i => (uint) i).ToImmutableArray(),
      cfg.getFloat("base-car-winning-chance"), cfg.getFloat("coins-per-unit"),
      cfg.get("random-bar", r => new LevelFinishRewards.Range(r.getFloat("from"), r.getFloat("to")))
    );

    /// <summary>A screen by its name in the scene, as "Car Select".</summary>
    static ScreensEnum screen(string name) {
      var parsed = name.parseScreensEnumE();
      foreach (var error in parsed.leftValue) throw new ArgumentException(error);
      return parsed.rightValue.get;
    }
  }
}
