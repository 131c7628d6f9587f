/*
 * Overwrites the velocity of an object entering the trigger with a fixed vector, at most once per
 * cooldown, by default only for the car body; body and wheel entries also notify each play screen
 * via gotForce.
 */
using Assets.Code.Screens;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    class VelocityOnTrigger : MonoBehaviour
    {
        public bool onlyCarBody = true;
        public Vector2 velocity = new Vector2(0, 10);
        public float cooldown = 1f;
        private float lastTrigger = float.MinValue;

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (Time.time - lastTrigger < cooldown) return;

            // With onlyCarBody on, a wheel entry is ignored, so the velocity reaches the body only
            // when the body collider itself enters.
            bool isCar = collision.gameObject.layer == (int) SRLayers.Body;

            if(!onlyCarBody || isCar)
            {
                if (isCar || collision.gameObject.layer == (int)SRLayers.Wheel)
                {
                    foreach (var i in PlayScreen.instance)
                        i.gotForce();
                    if (PlayScreen.instance.isEmpty && com.beltelor.LORVARELLib.Logger.Log.isWarn)
                        com.beltelor.LORVARELLib.Logger.Log.warn($"{nameof(VelocityOnTrigger)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                }
                // The cooldown starts on every entry that passes the filter.
                lastTrigger = Time.time;
                
                // Replaces rather than adds: speed and direction before entry are discarded, and
                // the vector is in world space.
                collision.attachedRigidbody.velocity = velocity;
            }
        }
    }
}
