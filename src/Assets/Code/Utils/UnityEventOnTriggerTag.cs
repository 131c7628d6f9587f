/*
 * Invokes a UnityEvent when a collider with the chosen tag enters the trigger, by default only
 * once.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils
{
    [AdvancedInspector(true)]
    public class UnityEventOnTriggerTag : MonoBehaviour
    {
        /// <summary>
        /// Inspector tag picker; CompareTag compares it with the entering collider's own GameObject
        /// tag.
        /// </summary>
        [TextField(TextFieldType.Tag)]
        public string tag;
        public UnityEvent onTrigger;
        public bool onlyOnce = true;
        private bool triggered;

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onTrigger == null) return;
            if (onlyOnce && triggered) return;
            if (!collision.CompareTag(tag)) return;
            // Any layer qualifies; only the tag filters.
            triggered = true;
            onTrigger.Invoke();
        }
    }
}
