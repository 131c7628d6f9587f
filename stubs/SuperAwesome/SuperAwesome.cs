// Stand-in for the SuperAwesome SDK (SuperAwesome): the loader gives an ad at once and ads play by calling their delegates.
using System;
using UnityEngine;

namespace SuperAwesome {
  public class SuperAwesome {
    public static readonly SuperAwesome instance = new SuperAwesome();

    bool testing;

    public string getSdkVersion() => "stand-in";
    public void enableTestMode() { testing = true; }
    public void disableTestMode() { testing = false; }
    public bool isTestingEnabled() => testing;
    public void setConfigurationStaging() { }
    public void setConfigurationProduction() { }
  }

  public interface SALoaderInterface {
    void didLoadAd(SAAd ad);
    void didFailToLoadAd(int placementId);
  }

  public interface SAAdInterface {
    void adWasShown(int placementId);
    void adFailedToShow(int placementId);
    void adWasClosed(int placementId);
    void adWasClicked(int placementId);
    void adHasIncorrectPlacement(int placementId);
  }

  public interface SAVideoAdInterface {
    void adStarted(int placementId);
    void videoStarted(int placementId);
    void videoReachedFirstQuartile(int placementId);
    void videoReachedMidpoint(int placementId);
    void videoReachedThirdQuartile(int placementId);
    void videoEnded(int placementId);
    void adEnded(int placementId);
    void allAdsEnded(int placementId);
  }

  /// <summary>An ad that the loader got for a placement.</summary>
  public class SAAd {
    internal int placementId;
  }

  public class SALoader : MonoBehaviour {
    public SALoaderInterface loaderDelegate { get; set; }

    public static SALoader createInstance() => new GameObject("SALoader").AddComponent<SALoader>();

    /// <summary>
    /// The ad reaches didLoadAd at once, during this call, and loading never fails here; the SDK
    /// loads over the network and reports later.
    /// </summary>
    public void loadAd(int placementId) => loaderDelegate.didLoadAd(new SAAd { placementId = placementId });
  }

  /// <summary>What the three kinds of ad view share: their ad and its delegate.</summary>
  public abstract class SAView : MonoBehaviour {
    protected SAAd ad;
    public bool isParentalGateEnabled;
    public SAAdInterface adDelegate;

    public void setAd(SAAd ad) { this.ad = ad; }

    protected static A create<A>() where A : SAView => new GameObject(typeof(A).Name).AddComponent<A>();
  }

  public class SABannerAd : SAView {
    public enum BannerPosition { TOP, BOTTOM }
    public enum BannerSize { _300x50, _320x50, _728x90, _300x250 }
    public enum BannerColor { BLACK, WHITE }

    public BannerPosition position;
    public BannerSize size;
    public BannerColor color;

    bool visible;

    public static SABannerAd createInstance() => create<SABannerAd>();

    public void play() {
      if (visible) return;
      visible = true;
      Console.WriteLine("[ad] SuperAwesome banner shown");
      adDelegate?.adWasShown(ad.placementId);
    }

    public void close() {
      if (!visible) return;
      visible = false;
      Console.WriteLine("[ad] SuperAwesome banner hidden");
      adDelegate?.adWasClosed(ad.placementId);
    }
  }

  public class SAInterstitialAd : SAView {
    public static SAInterstitialAd createInstance() => create<SAInterstitialAd>();

    public void play() {
      Console.WriteLine("[ad] SuperAwesome interstitial shown");
      adDelegate?.adWasShown(ad.placementId);
      adDelegate?.adWasClosed(ad.placementId);
    }
  }

  public class SAVideoAd : SAView {
    public SAVideoAdInterface videoAdDelegate;

    public static SAVideoAd createInstance() => create<SAVideoAd>();

    /// <summary>The video runs to its end, then the ad closes.</summary>
    public void play() {
      var id = ad.placementId;
      Console.WriteLine("[ad] SuperAwesome video shown");
      adDelegate?.adWasShown(id);
      videoAdDelegate?.adStarted(id);
      videoAdDelegate?.videoStarted(id);
      videoAdDelegate?.videoReachedFirstQuartile(id);
      videoAdDelegate?.videoReachedMidpoint(id);
      videoAdDelegate?.videoReachedThirdQuartile(id);
      videoAdDelegate?.videoEnded(id);
      videoAdDelegate?.adEnded(id);
      videoAdDelegate?.allAdsEnded(id);
      adDelegate?.adWasClosed(id);
    }
  }
}
