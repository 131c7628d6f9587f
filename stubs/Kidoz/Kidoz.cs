// Stand-in for the Kidoz SDK (KidozSDK.Kidoz): its views load at once and show by raising the SDK's events; every call answers status 0.
using System;
using UnityEngine;

namespace KidozSDK {
  public class Kidoz : MonoBehaviour {
    public enum PANEL_TYPE { BOTTOM, TOP }
    public enum HANDLE_POSITION { START, CENTER, END }
    public enum BANNER_POSITION { BOTTOM, TOP }

    public static event Action<string>
      viewOpened, viewClosed, feedReady, panelExpand, panelCollapse, panelReady,
      bannerReady, bannerShow, bannerHide, bannerContentLoaded, bannerContentLoadFailed,
      interstitialOpen, interstitialReady, interstitialClose, interstitialOnLoadFail;

    static bool interstitialLoaded, bannerVisible;

    /// <summary>
    /// The publisher id and token are ignored in this stub, and nothing is initialized, unlike the
    /// SDK, which starts with them.
    /// </summary>
    public void init(string publisherId, string securityToken) { }

    public static int showFeedView() {
      Console.WriteLine("[ad] Kidoz offerwall shown");
      viewOpened?.Invoke("");
      viewClosed?.Invoke("");
      return 0;
    }

    public static int addPanelToView(PANEL_TYPE panelType, HANDLE_POSITION handlePosition) {
      panelReady?.Invoke("");
      return 0;
    }

    public static int changePanelVisibility(bool visible) {
      Console.WriteLine(visible ? "[ad] Kidoz panel button shown" : "[ad] Kidoz panel button hidden");
      return 0;
    }

    /// <summary>The panel's content opens and is closed again.</summary>
    public static int expandPanelView() {
      Console.WriteLine("[ad] Kidoz panel shown");
      panelExpand?.Invoke("");
      panelCollapse?.Invoke("");
      return 0;
    }

    public static int collapsePanelView() {
      panelCollapse?.Invoke("");
      return 0;
    }

    public static int addBannerToView(BANNER_POSITION position) {
      bannerReady?.Invoke("");
      bannerContentLoaded?.Invoke("");
      return 0;
    }

    public static int showBanner() {
      if (!bannerVisible) {
        Console.WriteLine("[ad] Kidoz banner shown");
        bannerShow?.Invoke("");
      }
      bannerVisible = true;
      return 0;
    }

    public static int hideBanner() {
      if (bannerVisible) bannerHide?.Invoke("");
      bannerVisible = false;
      return 0;
    }

    /// <summary>
    /// The position is ignored in this stub, so the banner never moves.
    /// </summary>
    public static int changeBannerPosition(BANNER_POSITION position) => 0;

    public static bool getIsInterstitialLoaded() => interstitialLoaded;

    public static int loadInterstitialAd(bool autoShow) {
      interstitialLoaded = true;
      interstitialReady?.Invoke("");
      return 0;
    }

    public static int showInterstitial() {
      interstitialLoaded = false;
      Console.WriteLine("[ad] Kidoz interstitial shown");
      interstitialOpen?.Invoke("");
      interstitialClose?.Invoke("");
      return 0;
    }
  }
}
