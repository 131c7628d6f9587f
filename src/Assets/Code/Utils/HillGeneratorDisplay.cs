/*
 * In edit mode only, each Update samples the generator from 0 to size into a reused list and draws
 * consecutive points as debug lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
  [ExecuteInEditMode]
  public class HillGeneratorDisplay : MonoBehaviour {
    public HillGeneratorBase generator;
    public float size = 100;
    public float spacing = 10;
    readonly List<Vector2> list = new List<Vector2>();

    // Update is called once per frame
    public void Update() {
      if (Application.isPlaying) return;
      if (generator == null) return;
      generator.generateSegment(list, 0, size, spacing);
      for (int i = 0; i < list.Count - 1; i++) {
        Debug.DrawLine(list[i], list[i + 1]);
      }
    }
  }
}
