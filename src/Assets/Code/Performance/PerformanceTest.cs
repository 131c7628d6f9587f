using UnityEngine;

namespace Assets.Code.Performance {
  /// <summary>The editor's performance probe: Main adds it on a new object when run in the editor.</summary>
  public class PerformanceTest : MonoBehaviour {}
}
