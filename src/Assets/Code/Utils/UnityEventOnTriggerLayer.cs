/*
 * Invokes a UnityEvent when a collider whose layer is in layerMask enters the trigger, by default
 * only once.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils
{
    public class UnityEventOnTriggerLayer : MonoBehaviour
    {
        public UnityEvent onTrigger;
        public bool onlyOnce = true;
        private bool triggered;
        public LayerMask layerMask;
        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onTrigger == null) return;
            if (onlyOnce && triggered) return;
            var layer = collision.gameObject.layer;
            // e.g. layer 9 gives bit 512; an empty mask never matches.
            if (((1 << layer) & (int) layerMask) == 0) return;
            // Set only after the mask check, so unmatched entries leave a one-shot trigger armed.
            triggered = true;
            onTrigger.Invoke();
        }
    }
}
