/*
 * Pushes any object whose layer is in layerMask with an impulse and optional torque when it enters
 * the trigger, at most once per cooldown; car bodies and wheels also notify each play screen.
 */
using Assets.Code.Screens;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class ForceOnTriggerLayer : MonoBehaviour
    {
        public Vector2 force = new Vector2(0, 10);
        public float torque = 0;
        public float cooldown = 1f;
        public LayerMask layerMask;
        private float lastTrigger = float.MinValue;

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            // 1 << layer is that layer's bit; e.g. layer 8 gives 256, which must be set in the
            // mask.
            if (Time.time - lastTrigger < cooldown) return; if ((1 << collision.gameObject.layer & (int)layerMask) != 0)
            {
                // The mask decides who is pushed; this body and wheel check only decides whether
                // gotForce is sent.
                if (collision.gameObject.layer == (int)SRLayers.Body || collision.gameObject.layer == (int)SRLayers.Wheel)
                {
                    foreach (var i in PlayScreen.instance)
                        i.gotForce();
                    if (PlayScreen.instance.isEmpty && com.beltelor.LORVARELLib.Logger.Log.isWarn)
                        com.beltelor.LORVARELLib.Logger.Log.warn($"{nameof(ForceOnTriggerLayer)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                }

                // One cooldown covers all layers, so two objects entering together get one push.
                lastTrigger = Time.time;
                collision.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
                if(torque != 0)
                    collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
            }
        }
    }
}
