/*
 * Extends the mud effect by placing and orienting the emitter at the contact point. The callback
 * keeps the first contact of the latest qualifying collision. FixedUpdate sets the emission rate
 * and start speed from joint speed, moves particlesParent to the contact, and aligns it with the
 * contact normal. It then picks the inner transform's rotation and position by spin direction and
 * clears the flag.
 */
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code
{
    class WheelParticlesAdvanced : MonoBehaviour
    {
        public HingeJoint2D wheelJoint;
        public float emmisionRate = 1f;
        public float speedRate = 1f;
        public ParticleSystem mudParticles;
        public LayerMask layerMask;
        public Vector3 rotationForward;
        public Vector3 rotationBack;
        public Vector3 posForward;
        public Vector3 posBack;
        public Transform particlesParent;
        public Transform particlesInner;

        void Start()
        {
            wheelJoint.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay.subscribe(
                onCollision
            );
            emission = mudParticles.emission;
        }

        ParticleSystem.EmissionModule emission;
        bool doMud;
        ContactPoint2D contact;
        void onCollision(Collision2D col)
        {
            if ((1 << col.gameObject.layer & layerMask) == 0) return;
            // Only the first contact is kept, and later collisions before the next step overwrite
            // it.
            contact = col.contacts[0];
            doMud = true;
        }

        void FixedUpdate()
        {
            emission.enabled = doMud;
            // Without contact the method returns early, so rate, speed and placement keep their
            // last values while emission is off.
            if (!doMud) return;
            var jointSpeed = wheelJoint.jointSpeed;

            emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(jointSpeed) * emmisionRate);
            mudParticles.startSpeed = Mathf.Abs(jointSpeed) * speedRate;

            // The z position comes from this object, so the particles stay at its depth.
            particlesParent.position = new Vector3(contact.point.x, contact.point.y, transform.position.z);
            // Atan2 gives the normal's angle, and subtracting 90 aligns local up with the normal;
            // normal (0,1) gives 0 and normal (1,0) gives -90.
            particlesParent.rotation = Quaternion.Euler(
                0, 
                0,
                Mathf.Atan2(
                    contact.normal.y,
                    contact.normal.x
                ) * Mathf.Rad2Deg - 90
            );

            // A joint speed of exactly 0 uses the back settings.
            particlesInner.localEulerAngles = jointSpeed > 0 ? rotationForward : rotationBack;
            particlesInner.localPosition = jointSpeed > 0 ? posForward : posBack;
            doMud = false;
        }
    }
}
