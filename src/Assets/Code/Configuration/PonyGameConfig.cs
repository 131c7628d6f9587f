/*
 * Config of the pony flavor, holding only the base sections. Its parser reads general, init,
 * common and rate-us with the shared parsers and adds nothing of its own.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public class PonyGameConfig : GameConfigBase {
    public PonyGameConfig(General general, Init init, Common common, RateUs rateUs)
      : base(general, init, common, rateUs) {}

    public static readonly Fn<IConfig, PonyGameConfig> parser = cfg => new PonyGameConfig(
      cfg.get("general", GameConfigParsers.general), cfg.get("init", GameConfigParsers.init),
      cfg.get("common", GameConfigParsers.common), cfg.get("rate-us", GameConfigParsers.rateUs)
    );
  }
}
