// Stand-in for the Supersonic SDK (Supersonic agent and SupersonicEvents): ads load at once and their callbacks arrive on the next frame, through SupersonicEvents.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Supersonic {
  public static readonly Supersonic Agent = new Supersonic();

  bool interstitialReady, rewardedVideoAvailable;

  public void start() { }

  /// <summary>
  /// Init always succeeds here: this method never raises the fail events, which the SDK raises when
  /// init fails.
  /// </summary>
  public void initInterstitial(string appKey, string userId) => SupersonicEvents.post(() => {
    SupersonicEvents.onInterstitialInitSuccessEvent?.Invoke();
    interstitialReady = true;
    SupersonicEvents.onInterstitialReadyEvent?.Invoke();
  });

  public void initRewardedVideo(string appKey, string userId) => SupersonicEvents.post(() => {
    SupersonicEvents.onRewardedVideoInitSuccessEvent?.Invoke();
    rewardedVideoAvailable = true;
    SupersonicEvents.onVideoAvailabilityChangedEvent?.Invoke(true);
  });

  public void initOfferwall(string appKey, string userId) =>
    SupersonicEvents.post(() => SupersonicEvents.onOfferwallInitSuccessEvent?.Invoke());

  public bool isInterstitialReady() => interstitialReady;

  /// <summary>The next interstitial loads at once, so it stays ready.</summary>
  public void showInterstitial() {
    Console.WriteLine("[ad] Supersonic interstitial shown");
    SupersonicEvents.post(() => {
      SupersonicEvents.onInterstitialShowSuccessEvent?.Invoke();
      SupersonicEvents.onInterstitialCloseEvent?.Invoke();
    });
  }

  public bool isRewardedVideoAvailable() => rewardedVideoAvailable;

  /// <summary>The reward comes before the video closes; the next video loads at once.</summary>
  public void showRewardedVideo(string placementName) {
    Console.WriteLine("[ad] Supersonic rewarded video shown");
    SupersonicEvents.post(() => {
      SupersonicEvents.onRewardedVideoAdOpenedEvent?.Invoke();
      SupersonicEvents.onVideoStartEvent?.Invoke();
      SupersonicEvents.onVideoEndEvent?.Invoke();
      SupersonicEvents.onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement());
      SupersonicEvents.onRewardedVideoAdClosedEvent?.Invoke();
    });
  }
}

public class SupersonicError { }

public class SupersonicPlacement { }

/// <summary>The SDK's object: the agent's callbacks wait here for the next frame.</summary>
public class SupersonicEvents : MonoBehaviour {
  public static Action
    onRewardedVideoInitSuccessEvent, onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent,
    onVideoStartEvent, onVideoEndEvent, onInterstitialInitSuccessEvent, onInterstitialReadyEvent,
    onInterstitialShowSuccessEvent, onInterstitialClickEvent, onInterstitialCloseEvent,
    onOfferwallInitSuccessEvent, onOfferwallOpenedEvent, onOfferwallClosedEvent;

  public static Action<SupersonicError>
    onRewardedVideoInitFailEvent, onInterstitialInitFailedEvent, onInterstitialShowFailedEvent,
    onOfferwallInitFailEvent, onOfferwallShowFailEvent, onGetOfferwallCreditsFailEvent;

  public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
  public static Action<bool> onVideoAvailabilityChangedEvent;
  public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

  static readonly Queue<Action> pending = new Queue<Action>();

  internal static void post(Action callback) => pending.Enqueue(callback);

  void Awake() => DontDestroyOnLoad(gameObject);

  void Update() {
    for (var n = pending.Count; n > 0; n--) pending.Dequeue()();
  }
}
