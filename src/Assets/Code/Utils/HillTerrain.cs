/*
 * Streams endless hill ground along x using two terrain pieces that leapfrog each other as the
 * camera moves. Each piece covers size units: the generator fills its path vertices for that
 * range, then the terrain is rebuilt. lastGenerated marks the right edge of the covered range;
 * terrain1 is the left piece and terrain2 the right one, which swapTerrains keeps true after every
 * regeneration.
 */
using UnityEngine;

namespace Assets.Code.Utils
{
    public class HillTerrain : MonoBehaviour
    {
        public HillGeneratorBase generator;
        public Ferr2DT_PathTerrain terrain1;
        public Ferr2DT_PathTerrain terrain2;

        public float size = 100;
        public float spacing = 10;

        private float lastGenerated;

        public void Start()
        {
            generateTerrain(terrain1, 0);
            generateTerrain(terrain2, size);
            // Covered range is now 0 to 2 * size.
            lastGenerated = size * 2;
        }

        private void generateTerrain(Ferr2DT_PathTerrain terrain, float offset)
        {
            generator.generateSegment(terrain.Path.pathVerts, offset, offset + size, spacing);
            terrain.Build(false);
        }

        public void FixedUpdate()
        {
            // Camera.main is looked up each step; with no camera nothing is generated.
            var camera = Camera.main;
            if (camera == null) return;
            var cameraPosition = camera.transform.position.x;

            // Forward: once the camera passes the middle of the right piece, the left piece moves
            // ahead; e.g. with size 100 and lastGenerated 200, a camera x above 150 rebuilds
            // terrain1 over 200 to 300.
            if (cameraPosition > lastGenerated - size / 2)
            {
                generateTerrain(terrain1, lastGenerated);
                lastGenerated += size;
                swapTerrains();
            }
            else if (cameraPosition < lastGenerated - size * (5f / 3f))
            {
                // Backward: e.g. size 100 and range up to 300, a camera x below about 133 moves
                // the right piece behind, the range now ends at 200 and terrain2 is rebuilt over 0
                // to 100; the gap between the two thresholds keeps a camera near an edge from
                // rebuilding every step.
                lastGenerated -= size;
                generateTerrain(terrain2, lastGenerated - size * 2);
                swapTerrains();
            }
        }

        private void swapTerrains()
        {
            var temp = terrain1;
            terrain1 = terrain2;
            terrain2 = temp;
        }
    }
}
