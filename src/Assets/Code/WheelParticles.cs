/*
 * Turns on mud particles after a wheel collides with a layer in layerMask, with an emission rate
 * proportional to the wheel joint's speed. The collision callback only sets a flag, and
 * FixedUpdate applies the flag and clears it.
 */
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code
{
    class WheelParticles : MonoBehaviour
    {
        public HingeJoint2D wheelJoint;
        public float emmisionRate = 1f;
        public ParticleSystem mudParticles;
        public LayerMask layerMask;

        void Start()
        {
            wheelJoint.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay.subscribe(
                onCollision
            );
            emission = mudParticles.emission;
        }

        void onCollision(Collision2D col)
        {
            // The layer's bit is tested against the mask; layer 8 is bit 256, and a zero result
            // means the layer is not in the mask.
            if ((1 << col.gameObject.layer & layerMask) == 0) return;
            doMud = true;
        }

        ParticleSystem.EmissionModule emission;
        bool doMud;
        void FixedUpdate()
        {
            emission.enabled = doMud;
            // For example, a joint speed of -300 with emmisionRate 0.1 gives a rate of 30.
            emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(wheelJoint.jointSpeed) * emmisionRate);
            // The flag is cleared every step, so mud stops unless a new contact arrives before the
            // next FixedUpdate.
            doMud = false;
        }
    }
}
