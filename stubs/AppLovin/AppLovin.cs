// Stand-in for the AppLovin SDK (AppLovin): ads load at once and show by sending the SDK's event strings to the listener object.
using System;
using System.Reflection;
using UnityEngine;

public class AppLovin {
  static readonly AppLovin plugin = new AppLovin();

  string listenerName;
  bool bannerVisible, interstitialLoaded, incentLoaded;

  public static AppLovin getDefaultPlugin() => plugin;

  public void setAdListener(string gameObjectName) { listenerName = gameObjectName; }
  public void setSdkKey(string sdkKey) { }
  public void initializeSdk() { }

  public void setAdPosition(float x, float y) { }

  public void showAd() {
    if (!bannerVisible) Console.WriteLine("[ad] AppLovin banner shown");
    bannerVisible = true;
  }

  public void hideAd() {
    if (bannerVisible) Console.WriteLine("[ad] AppLovin banner hidden");
    bannerVisible = false;
  }

  public void preloadInterstitial() {
    interstitialLoaded = true;
    send("LOADEDINTER");
  }

  public bool hasPreloadedInterstitial() => interstitialLoaded;

  public void showInterstitial() {
    if (!interstitialLoaded) return;
    interstitialLoaded = false;
    Console.WriteLine("[ad] AppLovin interstitial shown");
    send("DISPLAYEDINTER");
    send("HIDDENINTER");
  }

  public void loadIncentInterstitial() {
    incentLoaded = true;
    send("LOADEDREWARDED");
  }

  public bool isIncentInterstitialReady() => incentLoaded;

  /// <summary>The reward is approved before the ad is hidden.</summary>
  public void showIncentInterstitial() {
    if (!incentLoaded) return;
    incentLoaded = false;
    Console.WriteLine("[ad] AppLovin rewarded video shown");
    send("DISPLAYEDREWARDED");
    send("VIDEOBEGAN");
    send("VIDEOSTOPPED");
    send("REWARDAPPROVED");
    send("HIDDENREWARDED");
  }

  /// <summary>As the native side does: calls onAppLovinEventReceived on the listener object's scripts.</summary>
  void send(string evt) {
    var listener = GameObject.Find(listenerName);
    if (listener == null) return;
    foreach (var script in listener.GetComponents<MonoBehaviour>())
      script.GetType()
        .GetMethod("onAppLovinEventReceived", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(script, new object[] { evt });
  }
}
