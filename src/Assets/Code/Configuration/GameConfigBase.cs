using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  /// <summary>The game's settings that every flavor has, from the config server's "game" key.</summary>
  public abstract class GameConfigBase {
    public class General {
      public readonly bool alwaysRefreshBanner;
      public readonly ImmutableArray<ScreensEnum> showBannerScreens;
      public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;

      public General(
        bool alwaysRefreshBanner, ImmutableArray<ScreensEnum> showBannerScreens,
        Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens
      ) {
        this.alwaysRefreshBanner = alwaysRefreshBanner;
        this.showBannerScreens = showBannerScreens;
        this.showOfferwallScreens = showOfferwallScreens;
      }
    }

    /// <summary>When the config and ads start: 0 at load, n at the n-th level load.</summary>
    public class Init {
      public readonly uint initLORVARELConfigAtNthLevelLoad, initLORVARELAdsAtNthLevelLoad;

      public Init(uint initLORVARELConfigAtNthLevelLoad, uint initLORVARELAdsAtNthLevelLoad) {
        this.initLORVARELConfigAtNthLevelLoad = initLORVARELConfigAtNthLevelLoad;
        this.initLORVARELAdsAtNthLevelLoad = initLORVARELAdsAtNthLevelLoad;
      }
    }

    public class Common {
      public readonly bool nativeAdsEnabled;

      public Common(bool nativeAdsEnabled) { this.nativeAdsEnabled = nativeAdsEnabled; }
    }

    public class RateUs {
      /// <summary>Play time before the game asks for a rating.</summary>
      public readonly Duration delayTime;

      public RateUs(Duration delayTime) { this.delayTime = delayTime; }
    }

    public readonly General general;
    public readonly Init init;
    public readonly Common common;
    public readonly RateUs rateUs;

    protected GameConfigBase(General general, Init init, Common common, RateUs rateUs) {
      this.general = general;
      this.init = init;
      this.common = common;
      this.rateUs = rateUs;
    }
  }

  /// <summary>A screen that shows the offerwall button.</summary>
  public class ShowOfferwallScreenOpts {
  }
}
