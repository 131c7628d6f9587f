/*
 * Invokes onEnter when the car body enters the trigger and onExit when it leaves, each at most
 * once when onlyOnce is set.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils
{
    public class UnityEventOnTriggerEnterExit : MonoBehaviour, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D
    {
        [SerializeField] private bool onlyOnce = true;
        [SerializeField] private UnityEvent onEnter, onExit;
        /// <summary>
        /// Tracked separately, so onlyOnce limits enter and exit independently and the first exit
        /// still fires after the entry has been used.
        /// </summary>
        private bool triggeredEnter, triggeredExit;

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onEnter == null) return;
            if (onlyOnce && triggeredEnter) return;
            if (collision.gameObject.layer == (int)SRLayers.Body) {
                triggeredEnter = true;
                onEnter.Invoke();
            }
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            if (!enabled) return;
            if (onExit == null) return;
            // The exit fires even if the matching entry happened before this component was
            // enabled.
            if (onlyOnce && triggeredExit) return;
            if (collision.gameObject.layer == (int)SRLayers.Body) {
                triggeredExit = true;
                onExit.Invoke();
            }
        }
    }
}
