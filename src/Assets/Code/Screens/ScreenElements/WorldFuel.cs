/*
 * Mirrors current fuel into a block bar sized to the maximum, and shows the refill button only
 * while fuel is below that maximum.
 */
using Assets.Code.Models;
using game_general.Utils.Behaviours;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  class WorldFuel : MonoBehaviour, IAdvancedScreenElement {
    public BlockBar bar;
    public GameObject refillButton;

    public void initAdvanced(AdvancedGameModel model) {
      bar.maxActions = (uint) model.maxFuel;
      model.currentFuel.subscribe(f => {
        bar.activeActions = f;
        refillButton.SetActive(f < model.maxFuel);
      });
    }
  }
}
