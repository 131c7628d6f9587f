/*
 * Invokes a UnityEvent when a collider on the car body layer enters the trigger, by default only
 * the first time.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils
{
    public class UnityEventOnTrigger : MonoBehaviour
    {
        public UnityEvent onTrigger;
        public bool onlyOnce = true;
        private bool triggered;

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onTrigger == null) return;
            if (onlyOnce && triggered) return;
            // Wheels do not count here, only the body layer.
            if (collision.gameObject.layer == (int)SRLayers.Body) {
                triggered = true;
                onTrigger.Invoke();
            }
        }
    }
}
