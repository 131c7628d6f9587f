/*
 * Pushes a collider whose tag matches tag with an impulse and optional torque, at most once per
 * cooldown, and notifies each play screen when that collider is on the car body or wheel layer.
 */
using Assets.Code.Screens;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class ForceOnTriggerTag : MonoBehaviour
    {
        /// <summary>
        /// Shown as a tag picker in the inspector and compared with CompareTag.
        /// </summary>
        [TextField(TextFieldType.Tag)] public string tag;
        public Vector2 force = new Vector2(0, 10);
        public float torque = 0;
        public float cooldown = 1f;
        private float lastTrigger = float.MinValue;

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (Time.time - lastTrigger < cooldown) return; 
            
            // CompareTag checks the collider's own GameObject, so a tagged parent does not count
            // for an untagged child collider.
            if (collision.CompareTag(tag)) {
                if (collision.gameObject.layer == (int) SRLayers.Body || collision.gameObject.layer == (int) SRLayers.Wheel)
                {
                    foreach (var i in PlayScreen.instance)
                        i.gotForce();
                    if (PlayScreen.instance.isEmpty && com.beltelor.LORVARELLib.Logger.Log.isWarn)
                        com.beltelor.LORVARELLib.Logger.Log.warn($"{nameof(ForceOnTriggerTag)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                }

                // One shared cooldown: the first tagged entry blocks every other one for cooldown
                // seconds.
                lastTrigger = Time.time;
                collision.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
                if(torque != 0)
                    collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
            }
        }
    }
}
