/*
 * Places one cloned level button at each preset map position, in level order, then hides the
 * template and binds the buttons to the world.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Models;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelMap : LevelSelectPanelBase, IScreenElement {
    public LevelButton button;
    public List<RectTransform> buttonPositions;

    public new void init(WorldModel world) {
      base.init(world);
      for (int i=0; i<world.binding.numberOfLevels; i++) {
        // When there are fewer positions than levels, the remaining levels get no button: 20
        // levels and 15 positions give 15 buttons and one logged error.
        if (buttonPositions.Count <= i) {
          Debug.LogError("Not enough button positions for level select map", this);
          break;
        }
        LevelButton b = Instantiate(button);
        b.transform.SetParent(buttonPositions[i], false);
        b.transform.localPosition = Vector3.zero;
        b.gameObject.SetActive(true);
        b.onClick.subscribe(_levelButtonClick.push);
        buttons.Add(b);
      }
      button.gameObject.SetActive(false);
      refresh();
    }
  }
}
