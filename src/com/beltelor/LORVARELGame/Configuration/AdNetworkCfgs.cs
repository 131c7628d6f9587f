/*
 * Per-network settings parsed from the config. Each class keeps its values in readonly fields and
 * has a static parser that reads them by key. A required key uses a get call; an optional key uses
 * optString mapped to the right type, so None means the key was absent.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Configuration {
  /// <summary>The keys of each network, as the config server sends them under the network's name.</summary>
  public class AdmobCfg {
    public readonly string bannerId, interstitialId;
    /// <summary>None leaves the child-directed tag off the ad requests.</summary>
    public readonly Option<bool> childDirected;

    public AdmobCfg(string bannerId, string interstitialId, Option<bool> childDirected) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.childDirected = childDirected;
    }

    /// <summary>
    /// bool.Parse accepts only true or false, in any letter case, and throws on anything else.
    /// </summary>
    public static readonly Fn<IConfig, AdmobCfg> parser = c => new AdmobCfg(
      c.getString("banner-id"), c.getString("interstitial-id"), c.optString("child-directed").map(bool.Parse)
    );

    /// <summary>
    /// Prints every field; classes without an override print only their type name.
    /// </summary>
    public override string ToString() =>
      $"{nameof(AdmobCfg)}[{nameof(bannerId)}={bannerId}, {nameof(interstitialId)}={interstitialId}, {nameof(childDirected)}={childDirected}]";
  }

  public class AdColonyCfg {
    public readonly string appId, interstitialZoneId, incentivizedZoneId;

    public AdColonyCfg(string appId, string interstitialZoneId, string incentivizedZoneId) {
      this.appId = appId;
      this.interstitialZoneId = interstitialZoneId;
      this.incentivizedZoneId = incentivizedZoneId;
    }

    /// <summary>
    /// Three required keys; interstitials and rewarded videos use separate zone IDs.
    /// </summary>
    public static readonly Fn<IConfig, AdColonyCfg> parser = c => new AdColonyCfg(
      c.getString("app-id"), c.getString("interstitial-zone-id"), c.getString("incentivized-zone-id")
    );
  }

  public class AdBuddizCfg {
    public readonly string publisherKey;
    public AdBuddizCfg(string publisherKey) { this.publisherKey = publisherKey; }
    public static readonly Fn<IConfig, AdBuddizCfg> parser = c => new AdBuddizCfg(c.getString("publisher-key"));
  }

  public class AppLovinCfg {
    public readonly string sdkKey;
    public AppLovinCfg(string sdkKey) { this.sdkKey = sdkKey; }
    public static readonly Fn<IConfig, AppLovinCfg> parser = c => new AppLovinCfg(c.getString("sdk-key"));
  }

  public class Bee7Cfg {
    public readonly string apiKey;
    /// <summary>
    /// Read from show-rewards as a required boolean.
    /// </summary>
    public readonly bool showRewards;

    public Bee7Cfg(string apiKey, bool showRewards) {
      this.apiKey = apiKey;
      this.showRewards = showRewards;
    }

    public static readonly Fn<IConfig, Bee7Cfg> parser = c => new Bee7Cfg(c.getString("api-key"), c.getBool("show-rewards"));

    public override string ToString() => $"{nameof(Bee7Cfg)}[{nameof(apiKey)}={apiKey}, {nameof(showRewards)}={showRewards}]";
  }

  public class InneractiveCfg {
    /// <summary>
    /// Parsed from the gender key by exact name, Male or Female.
    /// </summary>
    public enum Gender { Male, Female }

    /// <summary>
    /// Read from banner-app-id and interstitial-app-id; banners and interstitials use separate app
    /// IDs.
    /// </summary>
    public readonly string bannerAppId, interstitialAppId;
    /// <summary>Seconds between banner refreshes.</summary>
    public readonly int bannerRefreshInterval;
    /// <summary>
    /// Optional values left as None are passed to the SDK as null.
    /// </summary>
    public readonly Option<int> age;
    public readonly Option<Gender> gender;
    public readonly Option<string> keywords;
    /// <summary>
    /// Read from interstitial-show-mute-button as a required boolean.
    /// </summary>
    public readonly bool interstitialShowMuteButton;

    public InneractiveCfg(
      string bannerAppId, string interstitialAppId, int bannerRefreshInterval, Option<int> age,
      Option<Gender> gender, Option<string> keywords, bool interstitialShowMuteButton
    ) {
      this.bannerAppId = bannerAppId;
      this.interstitialAppId = interstitialAppId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.age = age;
      this.gender = gender;
      this.keywords = keywords;
      this.interstitialShowMuteButton = interstitialShowMuteButton;
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here, so a gender of "male" throws while "Male" works.
    /// int.Parse throws on an age that is not a number. Keywords stay as text.
    /// </summary>
    public static readonly Fn<IConfig, InneractiveCfg> parser = c => new InneractiveCfg(
      c.getString("banner-app-id"), c.getString("interstitial-app-id"), c.getInt("banner-refresh-interval"),
      c.optString("age").map(int.Parse), c.optString("gender").map(Enum.Parse<Gender>), c.optString("keywords"),
      c.getBool("interstitial-show-mute-button")
    );
  }

  /// <summary>
  /// Kidoz settings: account keys plus whether the game or the SDK handles the offerwall.
  /// </summary>
  public class KidozCfg {
    /// <summary>Where the SDK draws its own offerwall panel.</summary>
    public class SdkOfferwall {
      /// <summary>
      /// Both values come from the Kidoz SDK's own enums and are parsed by exact name.
      /// </summary>
      public readonly KidozSDK.Kidoz.PANEL_TYPE panelType;
      public readonly KidozSDK.Kidoz.HANDLE_POSITION handlePosition;

      public SdkOfferwall(KidozSDK.Kidoz.PANEL_TYPE panelType, KidozSDK.Kidoz.HANDLE_POSITION handlePosition) {
        this.panelType = panelType;
        this.handlePosition = handlePosition;
      }
    }

    public readonly string publisherID, securityToken;
    /// <summary>Left: the game opens the offerwall from its own button. Right: the SDK's panel.</summary>
    public readonly Either<Unit, SdkOfferwall> offerwallMode;

    /// <summary>
    /// The parser picks Right only when sdk-offerwall-panel-type is present, and then also requires
    /// sdk-offerwall-handle-position. When the panel type is absent, the handle position is never
    /// read.
    /// </summary>
    public KidozCfg(string publisherID, string securityToken, Either<Unit, SdkOfferwall> offerwallMode) {
      this.publisherID = publisherID;
      this.securityToken = securityToken;
      this.offerwallMode = offerwallMode;
    }

    /// <summary>An "sdk-offerwall" key picks the SDK's panel; without it the game handles the offerwall.</summary>
    public static readonly Fn<IConfig, KidozCfg> parser = c => new KidozCfg(
      c.getString("publisher-id"), c.getString("security-token"),
      c.optString("sdk-offerwall-panel-type").fold(
        Either<Unit, SdkOfferwall>.Left(F.unit),
        panelType => Either<Unit, SdkOfferwall>.Right(new SdkOfferwall(
          Enum.Parse<KidozSDK.Kidoz.PANEL_TYPE>(panelType),
          Enum.Parse<KidozSDK.Kidoz.HANDLE_POSITION>(c.getString("sdk-offerwall-handle-position"))
        ))
      )
    );
  }

  public class SuperAwesomeCfg {
    /// <summary>
    /// Placement IDs are integers, unlike the string IDs of the other networks.
    /// </summary>
    public readonly int bannerId, interstitialId, videoId;
    /// <summary>
    /// Read from parental-gate-enabled as a required boolean.
    /// </summary>
    public readonly bool isParentalGateEnabled;
    /// <summary>
    /// Top and bottom banners each get their own size, parsed from the SDK's BannerSize enum by
    /// exact name.
    /// </summary>
    public readonly SuperAwesome.SABannerAd.BannerSize topBannerSize, bottomBannerSize;

    public SuperAwesomeCfg(
      int bannerId, int interstitialId, int videoId, bool isParentalGateEnabled,
      SuperAwesome.SABannerAd.BannerSize topBannerSize, SuperAwesome.SABannerAd.BannerSize bottomBannerSize
    ) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.videoId = videoId;
      this.isParentalGateEnabled = isParentalGateEnabled;
      this.topBannerSize = topBannerSize;
      this.bottomBannerSize = bottomBannerSize;
    }

    /// <summary>
    /// Every key is required, and an unknown banner size name makes Enum.Parse throw, which fails
    /// the whole parse.
    /// </summary>
    public static readonly Fn<IConfig, SuperAwesomeCfg> parser = c => new SuperAwesomeCfg(
      c.getInt("banner-id"), c.getInt("interstitial-id"), c.getInt("video-id"), c.getBool("parental-gate-enabled"),
      Enum.Parse<SuperAwesome.SABannerAd.BannerSize>(c.getString("top-banner-size")),
      Enum.Parse<SuperAwesome.SABannerAd.BannerSize>(c.getString("bottom-banner-size"))
    );
  }

  public class SupersonicCfg {
    /// <summary>
    /// appKey comes from app-key and incentivizedName from incentivized-name; both keys are
    /// required.
    /// </summary>
    public readonly string appKey, incentivizedName;

    public SupersonicCfg(string appKey, string incentivizedName) {
      this.appKey = appKey;
      this.incentivizedName = incentivizedName;
    }

    public static readonly Fn<IConfig, SupersonicCfg> parser =
      c => new SupersonicCfg(c.getString("app-key"), c.getString("incentivized-name"));
  }
}
