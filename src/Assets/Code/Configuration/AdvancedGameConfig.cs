/*
 * Game config for the advanced flavor: the four shared sections of the base config plus an
 * advanced section that holds the fuel rules.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public class AdvancedGameConfig : GameConfigBase {
    public readonly AdvancedSettings advancedSettings;

    public AdvancedGameConfig(General general, Init init, Common common, RateUs rateUs, AdvancedSettings advancedSettings)
      : base(general, init, common, rateUs) {
      this.advancedSettings = advancedSettings;
    }

    /// <summary>
    /// Reads each section under its own key. In the advanced section, fuel-wait-seconds is read as
    /// a float and wrapped in a Duration, while max-fuel and free-refills map straight to the
    /// settings.
    /// </summary>
    public static readonly Fn<IConfig, AdvancedGameConfig> parser = cfg => new AdvancedGameConfig(
      cfg.get("general", GameConfigParsers.general), cfg.get("init", GameConfigParsers.init),
      cfg.get("common", GameConfigParsers.common), cfg.get("rate-us", GameConfigParsers.rateUs),
      cfg.get("advanced", c => new AdvancedSettings(
        c.getInt("max-fuel"), Duration.fromSeconds(c.getFloat("fuel-wait-seconds")), c.getBool("free-refills")
      ))
    );
  }
}
