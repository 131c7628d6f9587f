using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Data;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Configuration {
  /// <summary>When the game shows ads at all.</summary>
  public abstract class AdsEnabledWhen {
    /// <summary>Until the no-ads product is bought.</summary>
    public class IfNotPurchased : AdsEnabledWhen {
      public override string ToString() => "if-not-purchased";
    }

    public class Never : AdsEnabledWhen {
      public override string ToString() => "never";
    }

    public static AdsEnabledWhen parse(string s) {
      switch (s) {
        case "if-not-purchased": return new IfNotPurchased();
        case "never": return new Never();
      }
      throw new ArgumentException($"Unknown ads-enabled-when: {s}");
    }
  }

  /// <summary>Where banners go, and the networks that fill them, first one first.</summary>
  public class BannerCfg {
    public enum Type { Top, Bottom }

    public readonly Type type;
    public readonly ImmutableArray<AdNetwork> networks;

    public BannerCfg(Type type, ImmutableArray<AdNetwork> networks) {
      this.type = type;
      this.networks = networks;
    }
  }

  public class Links {
    /// <summary>The store page where the player rates the game; empty for none.</summary>
    public readonly string rate;
    public Links(string rate) { this.rate = rate; }
  }

  public class IapData {
    public readonly string noAdsSku;
    public IapData(string noAdsSku) { this.noAdsSku = noAdsSku; }

    public IRxVal<bool> noAdsPurchased(ITLPIAB iab) => iab.getPurchase(noAdsSku).purchased;
  }

  /// <summary>
  /// The framework's config: ads, links and the settings of each ad network, which are read from
  /// the document when a network asks for them, so only the networks in use need them.
  /// </summary>
  public class LORVARELConfig {
    public readonly IConfig underlying;
    public readonly AdsEnabledWhen adsEnabledWhen;
    public readonly BannerCfg banner;
    /// <summary>The networks that fill each kind of ad, first one first.</summary>
    public readonly ImmutableArray<AdNetwork> interstitialNetworks, incentivizedNetworks, offerwallNetworks;
    public readonly Links links;
    public readonly IapData iapData;
    public readonly Option<GeocodeResult> geocodeResult;

    public LORVARELConfig(IConfig underlying, string noAdsSku, Option<GeocodeResult> geocodeResult) {
      this.underlying = underlying;
      adsEnabledWhen = AdsEnabledWhen.parse(underlying.getString("ads-enabled-when"));
      banner = underlying.get("banner", c => new BannerCfg(Enum.Parse<BannerCfg.Type>(c.getString("type")), networks(c, "networks")));
      interstitialNetworks = networks(underlying, "interstitial-networks");
      incentivizedNetworks = networks(underlying, "incentivized-networks");
      offerwallNetworks = networks(underlying, "offerwall-networks");
      links = underlying.get("links", c => new Links(c.getString("rate")));
      iapData = new IapData(noAdsSku);
      this.geocodeResult = geocodeResult;
    }

    static ImmutableArray<AdNetwork> networks(IConfig c, string key) =>
      c.getStringList(key).Select(Enum.Parse<AdNetwork>).ToImmutableArray();

    public AdmobCfg admob => underlying.get("admob", AdmobCfg.parser);
    public AdColonyCfg adColony => underlying.get("adcolony", AdColonyCfg.parser);
    public AdBuddizCfg adBuddiz => underlying.get("adbuddiz", AdBuddizCfg.parser);
    public AppLovinCfg appLovin => underlying.get("applovin", AppLovinCfg.parser);
    public Bee7Cfg bee7 => underlying.get("bee7", Bee7Cfg.parser);
    public InneractiveCfg inneractive => underlying.get("inneractive", InneractiveCfg.parser);
    public KidozCfg kidoz => underlying.get("kidoz", KidozCfg.parser);
    public SuperAwesomeCfg superAwesome => underlying.get("superawesome", SuperAwesomeCfg.parser);
    public SupersonicCfg supersonic => underlying.get("supersonic", SupersonicCfg.parser);
  }
}
