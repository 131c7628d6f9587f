using UnityEngine;

namespace Assets.Code.Advanced {
  /// <summary>Marks a level's trigger as an achievement star: the car collects it once.</summary>
  public class AchievementStar : MonoBehaviour { }
}
