/*
 * Turns the SuperAwesome video ad callbacks into C# events, one for each stage of playback: ad
 * start, video start, the three quartile marks, video end, ad end and the end of all ads. Each
 * method forwards its placement id to the matching event and skips the call when nothing is
 * subscribed.
 */
using System;
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class SAVideoAdInterfaceDelegateHandler : SAVideoAdInterface {
    /// <summary>
    /// Callers attach handlers with +=. The class never subscribes to its own events, so until
    /// someone does, every callback is a no-op.
    /// </summary>
    public event Action<int> onAdStarted;
    public event Action<int> onVideoStarted;
    public event Action<int> onVideoReachedFirstQuartile;
    public event Action<int> onVideoReachedMidpoint;
    public event Action<int> onVideoReachedThirdQuartile;
    public event Action<int> onVideoEnded;
    public event Action<int> onAdEnded;
    public event Action<int> onAllAdsEnded;

    public void adStarted(int placementId) {
      if (onAdStarted != null) onAdStarted(placementId);
    }

    public void videoStarted(int placementId) {
      if (onVideoStarted != null) onVideoStarted(placementId);
    }

    public void videoReachedFirstQuartile(int placementId) {
      if (onVideoReachedFirstQuartile != null) onVideoReachedFirstQuartile(placementId);
    }

    public void videoReachedMidpoint(int placementId) {
      if (onVideoReachedMidpoint != null) onVideoReachedMidpoint(placementId);
    }

    public void videoReachedThirdQuartile(int placementId) {
      if (onVideoReachedThirdQuartile != null) onVideoReachedThirdQuartile(placementId);
    }

    public void videoEnded(int placementId) {
      if (onVideoEnded != null) onVideoEnded(placementId);
    }

    public void adEnded(int placementId) {
      if (onAdEnded != null) onAdEnded(placementId);
    }

    /// <summary>
    /// allAdsEnded still receives a single placement id, just as the per-ad callbacks do.
    /// </summary>
    public void allAdsEnded(int placementId) {
      if (onAllAdsEnded != null) onAllAdsEnded(placementId);
    }
  }
}
