using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>The prefab of the age question that the main scene hands to AgeQuestionAdNet.</summary>
  public class AgeQuestionBinding : MonoBehaviour {}
}
