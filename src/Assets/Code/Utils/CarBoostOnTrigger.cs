/*
 * Applies a timed speed multiplier to the car when a collider on the car body layer enters this
 * trigger, by default only the first time.
 */
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class CarBoostOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D
    {
        public bool onlyOnce = true;
        public float speedMultiplier = 1.5f;
        public float boostDuration = 2;
        private bool triggered;
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onlyOnce && triggered) return;
            if (collision.gameObject.layer == (int) SRLayers.Body)
            {
                foreach (var instance in PlayScreen.carInstance)
                {
                    // triggered is set only when a car instance exists, so an entry with no car
                    // leaves the trigger armed.
                    triggered = true;
                    instance.speedBoost(speedMultiplier, boostDuration);
                }
            }
        }
    }
}
