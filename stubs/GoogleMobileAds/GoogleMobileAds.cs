// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once and show by raising the SDK's events.
using System;

namespace GoogleMobileAds.Api {
  public class AdSize {
    public static readonly AdSize
      Banner = new AdSize("Banner"), IABBanner = new AdSize("IABBanner"), Leaderboard = new AdSize("Leaderboard"),
      MediumRectangle = new AdSize("MediumRectangle"), SmartBanner = new AdSize("SmartBanner");

    readonly string name;

    AdSize(string name) { this.name = name; }

    public override string ToString() => name;
  }

  public enum AdPosition { Top, Bottom }

  public class AdRequest {
    public class Builder {
      /// <summary>
      /// Both builder settings are ignored in this stub; the SDK's builder records them in the
      /// request.
      /// </summary>
      public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
      public Builder AddTestDevice(string deviceId) => this;
      public AdRequest Build() => new AdRequest();
    }
  }

  public class AdFailedToLoadEventArgs : EventArgs {
    public string Message { get; set; }
  }

  public class BannerView {
    public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    bool visible;

    public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

    /// <summary>
    /// Loading here succeeds at once and never raises OnAdFailedToLoad, while the SDK loads over
    /// the network and may fail.
    /// </summary>
    public void LoadAd(AdRequest request) => OnAdLoaded?.Invoke(this, EventArgs.Empty);

    public void Show() {
      if (!visible) Console.WriteLine("[ad] AdMob banner shown");
      visible = true;
    }

    public void Hide() {
      if (visible) Console.WriteLine("[ad] AdMob banner hidden");
      visible = false;
    }

    public void Destroy() => visible = false;
  }

  public class InterstitialAd {
    public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    bool loaded;

    public InterstitialAd(string adUnitId) { }

    public void LoadAd(AdRequest request) {
      loaded = true;
      OnAdLoaded?.Invoke(this, EventArgs.Empty);
    }

    public bool IsLoaded() => loaded;

    /// <summary>An interstitial shows once.</summary>
    public void Show() {
      if (!loaded) return;
      loaded = false;
      Console.WriteLine("[ad] AdMob interstitial shown");
      OnAdOpening?.Invoke(this, EventArgs.Empty);
      OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public void Destroy() => loaded = false;
  }
}
