/*
 * Holds sprites that are assigned as asset data and maps an achievement type to its row icon.
 * TIME, BACKFLIPS and FRONTFLIPS each get their own sprite.
 */
using UnityEngine;
using AchievementType = Assets.Code.Screens.Bindings.WorldBinding.AchievementType;

namespace Assets.Code.Advanced {
  /// <summary>The icons of the achievement rows.</summary>
  public class AchievementIcons : ScriptableObject {
    public Sprite levelFinished, perfect;
    public Sprite time, backflips, frontflips, stars;

    public Sprite iconByType(AchievementType type) {
      switch (type) {
        case AchievementType.TIME: return time;
        case AchievementType.BACKFLIPS: return backflips;
        case AchievementType.FRONTFLIPS: return frontflips;
        // Every other type falls back to the stars sprite, including any type added to the enum
        // later.
        default: return stars;
      }
    }
  }
}
