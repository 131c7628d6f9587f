// Stand-in for the AdBuddiz SDK (AdBuddizBinding and its managers): ads load at once and show by raising the SDK's events.
using System;

public static class AdBuddizBinding {
  public enum ABLogLevel { DEBUG, INFO, ERROR }

  static bool cached;

  public static void SetLogLevel(ABLogLevel level) { }
  public static void SetAndroidPublisherKey(string publisherKey) { }
  public static void SetIOSPublisherKey(string publisherKey) { }
  public static void SetTestModeActive() { }

  public static void CacheAds() {
    cached = true;
    AdBuddizManager.didCacheAd?.Invoke();
  }

  public static bool IsReadyToShowAd() => cached;

  /// <summary>The next ad is cached again at once, so the interstitial stays ready.</summary>
  public static void ShowAd() {
    if (!cached) {
      AdBuddizManager.didFailToShowAd?.Invoke("NO_MORE_AVAILABLE_CAMPAIGN");
      return;
    }
    Console.WriteLine("[ad] AdBuddiz interstitial shown");
    AdBuddizManager.didShowAd?.Invoke();
    AdBuddizManager.didHideAd?.Invoke();
  }

  public static class RewardedVideo {
    static bool fetched;

    public static void Fetch() {
      fetched = true;
      AdBuddizRewardedVideoManager.didFetch?.Invoke();
    }

    public static bool IsReadyToShow() => fetched;

    /// <summary>A fetched video is used up by showing it.</summary>
    public static void Show() {
      if (!fetched) {
        AdBuddizRewardedVideoManager.didFail?.Invoke("NO_MORE_AVAILABLE_ADS");
        return;
      }
      fetched = false;
      Console.WriteLine("[ad] AdBuddiz rewarded video shown");
      AdBuddizRewardedVideoManager.didComplete?.Invoke();
    }
  }
}

public static class AdBuddizManager {
  public static Action didCacheAd, didClick, didHideAd, didShowAd;
  public static Action<string> didFailToShowAd;
}

public static class AdBuddizRewardedVideoManager {
  public static Action didFetch, didComplete, didNotComplete;
  public static Action<string> didFail;
}
