/*
 * Holds the screen references set on the component and builds allScreens for ScreenController.
 * Twelve named screens plus any extras are collected, and each one is deactivated, so the
 * controller starts with none visible until it activates the loading screen.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Screens.Unlock;
using UnityEngine;

namespace Assets.Code.Screens {
  public class ScreensBinding : MonoBehaviour {
    public StartScreen start;
    public CarSelectScreenForwarder carSelect;
    public LevelSelectScreenForwarder levelSelect;
    public WorldSelectScreen worldSelect;
    public WorldUnlockScreen worldUnlock;
    public CarUnlockScreen carUnlock;
    public NoAdsScreen noAds;
    public PlayScreen play;
    public LevelFinishedScreenForwarder levelFinished;
    public LoadingScreen loading;
    public ParentalGateScreen parentalGate;
    public SettingsScreen settings;
    public GameObject background;
    [NonSerialized] public Screen[] allScreens;

    public void init(IEnumerable<Screen> additionalScreens) {
      var screens = new List<Screen>(new Screen[] {
        start,
        carSelect,
        levelSelect,
        worldSelect,
        worldUnlock,
        noAds,
        play,
        levelFinished,
        loading,
        parentalGate,
        settings,
        carUnlock
      });
      foreach (var screen in additionalScreens) {
        // Extra screens join the start screen's parent. Each is put at sibling index 1, so later
        // additions end up before earlier ones in the hierarchy.
        screen.transform.SetParent(start.transform.parent, false);
        screen.transform.SetSiblingIndex(1);
        screens.Add(screen);
      }
      allScreens = screens.ToArray();
      foreach (var screen in allScreens) {
        screen.gameObject.SetActive(false);
      }
    }
  }
}
