/*
 * Sets shake length and strength on the active play screen whenever shake is called;
 * PlayScreen.instance is iterated, so with no play screen present the call does nothing.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class CameraShake : MonoBehaviour
    {
        [SerializeField] private float duration = 0.5f;

        [SerializeField] private float strength = 0.2f;
        
        public void shake()
        {
            foreach (var instance in PlayScreen.instance)
            {
                instance.customShakeSeconds = duration;
                instance.customShakeMagnitude = strength;
            }
        }
    }
}
