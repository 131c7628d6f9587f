/*
 * Shows each fog block whose level range contains the current completed-level count, hides the
 * rest, and sets the scroll content's width to that of the matching block. This re-runs on every
 * new count for as long as the component lives.
 */
using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  class AdvancedMapFog : MonoBehaviour, IScreenElement {
    public AdvancedMapFog.FogBlockData[] blockDatas;
    public RectTransform scrollContent;

    [Serializable]
    internal class FogBlockData {
      public GameObject go;

      public int minLevel;
      public int maxLevel;
      public int scrollWidth;
    }

    public void init(WorldModel world) {
      world.levelsCompleted.subscribeWhileAlive(this, (level) => {
        foreach (var item in blockDatas) {
          // Ranges are inclusive at both ends. When ranges overlap, every matching block shows and
          // the last match in the array sets the width.
          bool shouldBeVisible = level >= item.minLevel && level <= item.maxLevel;
          if (item.go) {
            item.go.SetActive(shouldBeVisible);
          }
          if (shouldBeVisible) {
            scrollContent.sizeDelta = new Vector2(item.scrollWidth, scrollContent.sizeDelta.y);
          }
        }
      });
    }
  }
}
