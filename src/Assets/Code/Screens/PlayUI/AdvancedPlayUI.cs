using Assets.Code.Advanced;
using Assets.Code.Screens.Bindings;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The Advanced flavor's controls: the play time, an effect on each backflip, and a pause button
  /// (or back) that stops time and opens a panel with the level's achievements and resume, restart
  /// and home.
  /// </summary>
  public class AdvancedPlayUI : PlayUI {
    public GameObject pauseButton, pausePanel, pausePanelResume, pausePanelRestart, pausePanelHome;
    public Text achievement1Text, achievement2Text, timeText;
    public BackflipEffectBinding backflipEffect;

    readonly TimeScaleMultiplier pauseTime = TimeScaleMultiplier.a(0, false);
    PlayScreen playScreen;

    public void init(PlayScreen playScreen, AdvancedCar car, WorldBinding.LevelAchievments achievements) {
      this.playScreen = playScreen;
      achievement1Text.text = achievements.achievement1.description();
      achievement2Text.text = achievements.achievement2.description();
      setPaused(false);
      pauseButton.uiClick().subscribe(_ => setPaused(true));
      pausePanelResume.uiClick().subscribe(_ => setPaused(false));
      car.backflips.changes().subscribe(_ => backflipEffect.runAnimations());
    }

    void Update() { timeText.text = playScreen.getLevelPlayTime().ToString("F1"); }

    void setPaused(bool paused) {
      pauseTime.active = paused;
      pausePanel.SetActive(paused);
    }

    public override void completedLevel(float playTime) {
      base.completedLevel(playTime);
      pauseButton.SetActive(false);
    }

    /// <summary>Back opens the pause panel, or closes it.</summary>
    public override bool handleBack() {
      setPaused(!pausePanel.activeSelf);
      return true;
    }

    /// <summary>Leaving the level (restart, home) lets time run again.</summary>
    void OnDestroy() { pauseTime.active = false; }
  }
}
