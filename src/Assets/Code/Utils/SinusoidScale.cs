using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>While enabled, its object's scale pulses around 1, e.g. to draw the eye to a button.</summary>
  public class SinusoidScale : MonoBehaviour, IMB_Update {
    /// <summary>0.1 pulses between 0.9 and 1.1.</summary>
    public float amplitude = 0.1f;
    /// <summary>Pulses a second.</summary>
    public float frequency = 1f;

    public void Update() {
      transform.localScale = Vector3.one * (1 + amplitude * Mathf.Sin(Time.time * frequency * 2 * Mathf.PI));
    }
  }
}
