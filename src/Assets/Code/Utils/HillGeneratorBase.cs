/*
 * Base hill curve that is flat zero unless overridden. hillFunction works on unscaled x, while
 * hillFunctionScaled and generateSegment divide world x by scale.x and multiply the height by
 * scale.y.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
public class HillGeneratorBase : MonoBehaviour {
  public Vector2 scale;

  static readonly int MAX_STEPS = 100000;

  public virtual void generateSegment(List<Vector2> points, double startX, double endX, double spacing) {
    points.Clear();
    double size = endX - startX;
    int count = (int) (size / spacing);
    // Above the cap, count is clamped, which widens each step to size / MAX_STEPS.
    if (count > MAX_STEPS) {
      Log.info("generateSegment: too many steps " + count);
      count = MAX_STEPS;
    }
    // Produces count + 3 points, one beyond each end: 0 to 100 with spacing 10 gives x = -10, 0,
    // …, 110.
    for (int i = -1; i <= count + 1; i++) {
      double x = startX + size / count * i;
      points.Add(new Vector2((float) x, (float) hillFunction(x / scale.x) * scale.y));
    }
  }
  
  public double hillFunctionScaled(double x) {
    return hillFunction(x / scale.x) * scale.y;
  }

  public virtual double hillFunction(double x) {
    return 0;
  }
}
}
