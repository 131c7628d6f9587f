/*
 * On each tick, shows the time left until the next fuel refill while fuel is below maximum, and
 * clears the text once fuel is full. Ticks do nothing until initAdvanced supplies the model.
 */
using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  class RefillTimer : MonoBehaviour, IAdvancedScreenElement, IScreenElementTick, IMB_Start {
    public string prefix;
    public Text timer;
    private AdvancedGameModel model;

    public void initAdvanced(AdvancedGameModel model) {
      this.model = model;
    }

    public void tick() {
      if (model == null) return;
      if (model.currentFuel.value < model.maxFuel) {
        timer.gameObject.SetActive(true);
        TimeSpan time = model.timeTillRefill();
        // Only the TimeSpan's minutes and seconds parts are shown, so 1 h 2 min 5 s reads as the
        // prefix followed by 2:05.
        timer.text = String.Format("{0}{1}:{2:D2}", prefix, time.Minutes, time.Seconds);
      }
      else {
        timer.text = "";
      }
    }

    public void Start() {
      timer.text = "";
    }
  }
}
