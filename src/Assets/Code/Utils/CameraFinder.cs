/*
 * Caches Camera.main the first time it exists and serves that camera and its position. The cache
 * test uses Unity's bool conversion, so a destroyed camera counts as missing and is looked up
 * again; with no main camera the position falls back to Vector3.zero.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    [UsedImplicitly]
    public static class CameraFinder
    {
        private static Camera camera;

        public static Camera mainCamera
        {
            get
            {
                if (!camera)
                {
                    if (Camera.main)
                    {
                        camera = Camera.main;
                    }
                }
                return camera;
            }
        }

        public static Vector3 mainCameraPos
        {
            get
            {
                if (mainCamera)
                {
                    return mainCamera.transform.position;
                }
                return Vector3.zero;
            }
        }
    }
}
