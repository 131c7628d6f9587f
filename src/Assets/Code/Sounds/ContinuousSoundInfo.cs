using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>A looping sound, as the drive sound of a surface.</summary>
  public class ContinuousSoundInfo : ScriptableObject {
    public AudioClip clip;
    public float volume = 1;

    /// <summary>
    /// The volume of a sound at <paramref name="position"/>: <paramref name="curve"/> at its distance
    /// from the camera, as a share of <paramref name="maxDistance"/> (0 to 1).
    /// </summary>
    public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance) {
      var distance = ((Vector2) position - (Vector2) CameraFinder.mainCameraPos).magnitude;
      return curve.Evaluate(Mathf.Clamp01(distance / maxDistance));
    }
  }
}
