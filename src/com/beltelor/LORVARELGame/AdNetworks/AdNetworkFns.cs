using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>Returns whether a banner is visible now.</summary>
  public delegate bool ShowBannerFn();
  public delegate void HideBannerFn();
  /// <summary>Asks the network to load an interstitial if it holds none.</summary>
  public delegate void RefreshInterstitialFn();
  /// <summary>Completes at once: true if an ad was started, false if none was ready.</summary>
  public delegate Future<bool> ShowInterstitialFn();
  /// <summary>Completes when the reward outcome is known: true if the player earned it.</summary>
  public delegate Future<bool> InternalShowIncentivizedFn();

  public class BannerFns {
    public readonly AdNetwork network;
    public readonly ShowBannerFn showBanner;
    public readonly HideBannerFn hideBanner;

    public BannerFns(AdNetwork network, ShowBannerFn showBanner, HideBannerFn hideBanner) {
      this.network = network;
      this.showBanner = showBanner;
      this.hideBanner = hideBanner;
    }
  }

  public class InterstitialFns {
    public readonly AdNetwork network;
    public readonly RefreshInterstitialFn refresh;
    public readonly ShowInterstitialFn show;

    public InterstitialFns(AdNetwork network, RefreshInterstitialFn refresh, ShowInterstitialFn show) {
      this.network = network;
      this.refresh = refresh;
      this.show = show;
    }
  }

  public class IncentivizedFns {
    public readonly AdNetwork network;
    public readonly IRxVal<bool> available;
    public readonly InternalShowIncentivizedFn show;

    public IncentivizedFns(AdNetwork network, IRxVal<bool> available, InternalShowIncentivizedFn show) {
      this.network = network;
      this.available = available;
      this.show = show;
    }
  }

  /// <summary>An offerwall that the game opens from its own button.</summary>
  public class GameHandledOfferwallFns {
    public readonly AdNetwork network;
    public readonly IRxVal<bool> ready;
    public readonly System.Action show;

    public GameHandledOfferwallFns(AdNetwork network, IRxVal<bool> ready, System.Action show) {
      this.network = network;
      this.ready = ready;
      this.show = show;
    }
  }

  /// <summary>An offerwall that the SDK draws itself; the game only turns it on and off.</summary>
  public class SdkHandledOfferwallFns {
    public readonly AdNetwork network;
    public readonly System.Action enable, disable;

    public SdkHandledOfferwallFns(AdNetwork network, System.Action enable, System.Action disable) {
      this.network = network;
      this.enable = enable;
      this.disable = disable;
    }
  }

  public class LorvarelOfferwall {
    public readonly Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns;

    public LorvarelOfferwall(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) { this.fns = fns; }

    public LorvarelOfferwall(GameHandledOfferwallFns fns)
      : this(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns>.Left(fns)) {}
  }
}
