using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Concurrent;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  public partial class ScreensInitPart {
    /// <summary>
    /// Fits the menu around each new screen: the buttons of the additional buttons panel, the
    /// no-ads button and what the camera draws. Leaving the play screen ends the level, so the
    /// next one may load.
    /// </summary>
    void screenChanged(Screen s) {
      var inPlay = s is PlayScreen;
      if (!inPlay && loadState == LoadState.PLAYING) loadState = LoadState.MENU;
      // The screen ticks while it is the active one, so its timers count down (fuel refill, timed unlocks).
      ASync.EveryFrame(() => {
        if (sc.active.value != s) return false;
        s.tick();
        return true;
      });

      backButton.gameObject.SetActive(!hideBackButton(s));
      settingsButton.gameObject.SetActive(s is StartScreen);
      adsPart.canShowNoAds.value = s is StartScreen;

      // The level stays in view behind its finished screen; every other screen shows only the menu.
      var inLevel = inPlay || s == screens.levelFinished;
      screens.play.camera.cullingMask = inLevel ? defaultCullingMask : menuCullingMask;
      menuTerrain.gameObject.SetActive(!inLevel);
    }

    /// <summary>Shows or hides the banner for the screen; the ads may come after it.</summary>
    void fitBanner(Screen s) {
      foreach (var ads in adsPart.ads.value) {
        if (s.isScreenNameInList(adsPart.showBannerScreens)) {
          if (!bannerIsShowing || adsPart.alwaysRefreshBanner) bannerIsShowing = ads.showBanner();
        }
        else if (bannerIsShowing) {
          ads.hideBanner();
          bannerIsShowing = false;
        }
      }
    }

    /// <summary>
    /// Only an offerwall that the game shows has a button; the SDK's own is turned on and off. The
    /// offerwall may come after the screen.
    /// </summary>
    void fitOfferwall(Screen s) {
      var offerwallScreen = s.isScreenNameInList(adsPart.showOfferwallScreens.Keys);
      var offerwallShown = adsPart.offerwallF.value.exists(ow => ow.fns.leftValue.isSome) && offerwallScreen;
      adsPart.offerwall.button.gameObject.SetActive(offerwallShown);
      if (offerwallShown) adsPart.offerwall.setPosition(s is PlayScreen);
      foreach (var ow in adsPart.offerwallF.value) foreach (var sdk in ow.fns.rightValue) {
        if (offerwallScreen) sdk.enable();
        else sdk.disable();
      }
    }
  }
}
