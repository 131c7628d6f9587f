/*
 * Gives an impulse and optional torque to whatever collides with this object, at most once per
 * cooldown, by default only to the car. A wheel hit is redirected up its parents to the car body's
 * rigidbody, so the push lands on the body. When the car is involved each play screen is told via
 * gotForce, with a warning if there is none.
 */
using Assets.Code.Screens;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    class ForceOnCollision : MonoBehaviour
    {
        public bool onlyCar = true;
        public Vector2 force = new Vector2(0, 10);
        public float torque = 0;
        public float cooldown = 1f;

        private float lastTrigger = float.MinValue;

        [UsedImplicitly]
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (!enabled) return;
            // Time.time is scaled game time, so the cooldown stretches when the game is slowed.
            if (Time.time - lastTrigger < cooldown) return;
            // Colliders without a rigidbody, such as static ground, are skipped.
            if (!collision.rigidbody) return;

            var rb = collision.rigidbody;
            var go = collision.gameObject;
            bool isCar = go.layer == (int) SRLayers.Body;
            bool isWheel = go.layer == (int) SRLayers.Wheel;
            if (isWheel)
            {
                // A wheel with no body-layer ancestor is ignored entirely.
                if (!findCarBody(ref go)) return;
                rb = go.GetComponent<Rigidbody2D>();
                isCar = true;
                isWheel = false;
            }

            // The body object found above may lack its own Rigidbody2D.
            if (!rb) return;

            if (!onlyCar || isCar)
            {
                if (isCar)
                {
                    foreach (var i in PlayScreen.instance)
                        i.gotForce();
                    if (PlayScreen.instance.isEmpty && com.beltelor.LORVARELLib.Logger.Log.isWarn)
                        com.beltelor.LORVARELLib.Logger.Log.warn($"{nameof(ForceOnCollision)}#{nameof(OnCollisionEnter2D)}({collision}): play screen is empty!");
                }
                // The cooldown starts only when a force is applied; filtered-out hits do not
                // restart it.
                lastTrigger = Time.time;
                rb.AddForce(force, ForceMode2D.Impulse);
                if (torque != 0)
                    rb.AddTorque(torque, ForceMode2D.Impulse);
            }
        }

        /// <summary>
        /// Walks from go itself up the transform parents and, on success, replaces go with the
        /// first object on the body layer.
        /// </summary>
        private static bool findCarBody(ref GameObject go)
        {
            for (var curr = go; curr != null; curr = curr.transform.parent != null ? curr.transform.parent.gameObject : null)
            {
                if (curr.layer == (int)SRLayers.Body)
                {
                    go = curr;
                    return true;
                }
            }
            return false;
        }
    }
}
