/*
 * Sums the enabled terms. Each term is a sine factor oscillating around 1, times a Perlin factor
 * centred on 1, times totalMult.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
public class HillGeneratorSinus : HillGeneratorBase {
  [Serializable]
  public struct SinusData {
    public float sinScale;
    public float sinMult;
    public float perlinScale;
    public float perlinY; // some perlin noise, so it won't be periodic hill, 
                          // even with same sinus definition
    public float perlinMult;
    public float totalMult;
    public bool enabled;
  }
  
  public SinusData[] vars;
  
  public override double hillFunction(double x) {
    double res = 0;
    for (int i = 0; i < vars.Length; i++) {
      if (!vars[i].enabled) continue;
      res += (Math.Sin(x * vars[i].sinScale) * vars[i].sinMult + 1) *
             ((Mathf.PerlinNoise((float) x * vars[i].perlinScale, vars[i].perlinY) - 0.5f) * vars[i].perlinMult + 1) *
             vars[i].totalMult;
    }
    // For negative x, a slope of -x * 20 is added, so x = -2 adds 40 and the curve rises to the
    // left of the origin.
    if (x < 0) res += -x * 20;
    return res;
  }
}
}
