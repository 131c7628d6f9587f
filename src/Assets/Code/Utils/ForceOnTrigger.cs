/*
 * Pushes whatever enters the trigger with an impulse and optional torque, limited by a cooldown;
 * by default only the car body qualifies. The force vector can stay in world space or be rotated
 * into the trigger's or the entering object's local frame. When a body or wheel enters, each play
 * screen gets gotForce before the push.
 */
using Assets.Code.Screens;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    class ForceOnTrigger : MonoBehaviour
    {
        public bool onlyCarBody = true;
        public Vector2 force = new Vector2(0, 10);
        /// <summary>
        /// Chooses which transform, if any, rotates force before it is applied.
        /// </summary>
        public ForceMode forceDirection = ForceMode.WORLD;
        public float torque = 0;
        public float cooldown = 1f;

        private float lastTrigger = float.MinValue;

        public enum ForceMode
        {
            WORLD, // Direction of the force is based on world space
            TRIGGER, // Direction of the force is based on trigger's local space
            OBJECT, // Direction of the force is based on object that entered trigger's local space
        }

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (Time.time - lastTrigger < cooldown) return;

            bool isCar = collision.gameObject.layer == (int) SRLayers.Body;

            if(!onlyCarBody || isCar)
            {
                // With onlyCarBody off, a wheel also notifies the play screen, while objects on
                // other layers are pushed without notice.
                if (isCar || collision.gameObject.layer == (int)SRLayers.Wheel)
                {
                    foreach (var i in PlayScreen.instance)
                        i.gotForce();
                    if (PlayScreen.instance.isEmpty && com.beltelor.LORVARELLib.Logger.Log.isWarn)
                        com.beltelor.LORVARELLib.Logger.Log.warn($"{nameof(ForceOnTrigger)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                }

                // The cooldown starts before the rigidbody check, so an entry without a rigidbody
                // still blocks the next cooldown seconds.
                lastTrigger = Time.time;
                
                if (!collision.attachedRigidbody) return;
                var forceFinal = force;
                if (forceDirection == ForceMode.TRIGGER)
                {
                    // TransformDirection applies rotation only, so scale leaves the force size
                    // unchanged; e.g. a trigger turned 90 degrees makes (0,10) into (-10,0).
                    forceFinal = transform.TransformDirection(forceFinal);
                }
                else if (forceDirection == ForceMode.OBJECT)
                {
                    forceFinal = collision.gameObject.transform.TransformDirection(forceFinal);
                }
                collision.attachedRigidbody.AddForce(forceFinal, ForceMode2D.Impulse);
                
                
                if(torque != 0)
                    collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
            }
        }
    }
}
