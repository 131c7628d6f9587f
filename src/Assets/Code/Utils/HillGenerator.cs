/*
 * In the editor only, Update rebuilds the terrain path's vertices each frame from a sum of sine
 * terms modulated by Perlin noise. At play time, Start places coin prefabs along the same curve.
 * Each vars entry supplies the sine multiplier (x), the Perlin row (y) and the amplitude (z).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
[ExecuteInEditMode]
public class HillGenerator : MonoBehaviour {
	public Vector2 scale = Vector2.one;
	public float size = 1;
	public float steps = 10;
	public Vector3[] vars;
    public GameObject coinPrefab;
    public float coinOffset;
    public float coinSpacing;
    public float coinInterval;
    public int coinCount;
	// Update is called once per frame
	public void Update () {
		if (!Application.isPlaying) {
			Ferr2DT_PathTerrain tPath = GetComponent<Ferr2DT_PathTerrain>();
			Ferr2D_Path path = tPath.Path;
			
			List<Vector2> points = new List<Vector2>();
			for (int i = 0; i < steps; i++) {
				// The loop keeps i below steps, so the last vertex falls one step short of size;
				// for example, size 1 and steps 10 give x from 0 to 0.9 before scaling.
				float x = size / steps * i;
				points.Add(new Vector2(x * scale.x, (float)hillFunction(x) * scale.y));
			}
			path.pathVerts = points;
			tPath.Build();
		}
	}

    public void Start() {
        if (!Application.isPlaying) return;
        float curr = 0;
        while (curr < size * scale.x) {
            curr += coinInterval;
            for (int i = 0; i < coinCount; i++) {
                // World x is divided by scale.x before the curve is evaluated, matching how the
                // vertices are scaled. The while condition is checked only between groups, so the
                // last group can run past size * scale.x.
                putCoin(new Vector2(curr, (float) hillFunction(curr / scale.x) * scale.y + coinOffset));
                curr += coinSpacing;
            }
        }
    }

    void putCoin(Vector2 pos) {
        var coin = Instantiate(coinPrefab);
        coin.transform.position = pos;
    }

	public double hillFunction(double x) {
		double res = 0;
		for (int i = 0; i < vars.Length; i++) {
			res += Math.Sin(x * vars[i].x) * Mathf.PerlinNoise((float) x, vars[i].y) * vars[i].z;
		}
		return res;
	}
    
}
}
