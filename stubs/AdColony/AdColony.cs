// Stand-in for the AdColony SDK (AdColony): zones load on the frame after Configure and show by raising the SDK's events.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony {
  public static event Action<bool, string> OnAdAvailabilityChange;
  public static event Action<bool, string, int> OnV4VCResult;
  public static event Action OnVideoStarted;
  public static event Action<bool> OnVideoFinished;
  public static event Action<AdColonyAd> OnVideoFinishedWithInfo;

  static readonly HashSet<string> availableZones = new HashSet<string>();

  /// <summary>As on a device, the zones' availability arrives on a later frame, through the
  /// SDK's own object.</summary>
  public static void Configure(string appVersion, string appId, params string[] zoneIds) {
    var go = new GameObject("AdColony");
    UnityEngine.Object.DontDestroyOnLoad(go);
    go.AddComponent<AdColonyCallbacks>().zoneIds = zoneIds;
  }

  internal static void zonesLoaded(string[] zoneIds) {
    foreach (var zoneId in zoneIds) {
      availableZones.Add(zoneId);
      OnAdAvailabilityChange?.Invoke(true, zoneId);
    }
  }

  public static bool IsVideoAvailable(string zoneId) => availableZones.Contains(zoneId);

  public static bool IsV4VCAvailable(string zoneId) => availableZones.Contains(zoneId);

  public static void ShowVideoAd(string zoneId) {
    Console.WriteLine("[ad] AdColony interstitial shown");
    OnVideoStarted?.Invoke();
    finished();
  }

  /// <summary>False, and no event, when the zone has no video. The reward comes before the video's
  /// end; the zone loads its next video at once.</summary>
  public static bool ShowV4VC(bool popup, string zoneId) {
    if (!IsV4VCAvailable(zoneId)) return false;
    Console.WriteLine("[ad] AdColony rewarded video shown");
    OnVideoStarted?.Invoke();
    OnV4VCResult?.Invoke(true, "reward", 1);
    finished();
    return true;
  }

  static void finished() {
    OnVideoFinished?.Invoke(true);
    OnVideoFinishedWithInfo?.Invoke(new AdColonyAd());
  }
}

/// <summary>What the SDK tells about a shown ad.</summary>
public class AdColonyAd {
  public string toString() => "AdColonyAd[shown:true]";
}

/// <summary>The SDK's object that hands its callbacks to the game on the next frame.</summary>
class AdColonyCallbacks : MonoBehaviour {
  internal string[] zoneIds;

  void Update() {
    AdColony.zonesLoaded(zoneIds);
    Destroy(gameObject);
  }
}
