/*
 * Writes the world's total star count into the text each time it changes, for as long as the
 * component lives.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  class WorldTotalStars : MonoBehaviour, IScreenElement {
    public Text text;

    public void init(WorldModel world) {
      world.totalStars.subscribeWhileAlive(this, (num) => {
        text.text = num.ToString();
      });
    }
  }
}
