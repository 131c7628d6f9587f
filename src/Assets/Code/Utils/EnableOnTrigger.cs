/*
 * Turns on every MonoBehaviour on the target's GameObject when the car body or a wheel enters the
 * trigger, at most once per cooldown seconds of scaled game time.
 */
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class EnableOnTrigger : MonoBehaviour
    {
        public float cooldown = 1;
        /// <summary>
        /// Starting at float.MinValue makes the first entry pass the cooldown check.
        /// </summary>
        private float lastTrigger = float.MinValue;
        public MonoBehaviour behaviour;

        [UsedImplicitly]
        void Start()
        {
            if (behaviour == null)
            {
                if (Log.isInfo) Log.info("Behaviour not assigned: " + name);
                
                Destroy(this);
            }
        }

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (Time.time - lastTrigger < cooldown) return;
            if (collision.gameObject.layer == (int) SRLayers.Body || collision.gameObject.layer == (int) SRLayers.Wheel)
            {
                lastTrigger = Time.time;
                // GetComponents returns all MonoBehaviours on the target's object, the target
                // included, so its siblings are enabled too.
                foreach (var b in behaviour.GetComponents<MonoBehaviour>())
                {
                    b.enabled = true;
                }
            }
        }
    }
}
