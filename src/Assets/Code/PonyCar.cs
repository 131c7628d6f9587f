/*
 * Car subtype that drives a Spine pony animation and keeps the body's tilt within limits. Each
 * physics step picks the jump, run or idle animation from wheel contact and forward velocity,
 * applies torque when the tilt is outside the limits, and then runs the base car physics. init
 * applies the saved pony skin before the base init runs, and car audio is turned off.
 */
using UnityEngine;
using Assets.Code.Pony;
using Assets.Code.Screens;
using Spine;
using Spine.Unity;


namespace Assets.Code
{
    class PonyCar : Car
    {
        [Header("Pony stuff"), SerializeField]
		SkeletonAnimation ponyAnimation;
		[SpineAnimation]
		public string runAnimation;
		[SpineAnimation]
		public string idleAnimation;
		[SpineAnimation]
		public string jumpAnimation;
		[SerializeField]
		float velocityAnimationScale = 1f;
		[SerializeField]
		float idleanimationMaxSpeed = 1f;
		[SerializeField]
		float minRotation = -45f;
		[SerializeField]
		float maxrotation = 45f;
		[SerializeField]
		float rotateBackForce = 50f;

		public override bool disableCarAudio { get { return true; } }

		public override void updatePhysicsInner (bool accelerate, bool goBack, float tilt) {

			float velocity = calcForwardVelocity ();

			// The pony counts as airborne once the last wheel collision is older than
			// WHEEL_CONTACT_SECONDS.
			bool airborne = Time.time - lastWheelCollision >WHEEL_CONTACT_SECONDS;
			if (airborne) {
				ponyAnimation.timeScale = 1f;
				ponyAnimation.AnimationName = jumpAnimation;
			} else {
				// Run is used when speed in either direction exceeds the idle limit, or while
				// accelerating.
				if ((Mathf.Abs (velocity) > idleanimationMaxSpeed) | accelerate) {
					// Playback speed follows the signed velocity; for example, velocity 4 with
					// scale 0.5 plays at 2x.
					ponyAnimation.timeScale = velocity * velocityAnimationScale;
					ponyAnimation.AnimationName = runAnimation;
				} else {
					ponyAnimation.timeScale = 1f;
					ponyAnimation.AnimationName = idleAnimation;
				}
			}

			//elevate car on slope
			float rotation = body.transform.localEulerAngles.z;
			// Unity reports z from 0 to 360, and this maps it to -180 to 180; for example, 350
			// becomes -10.
			if (rotation > 180) {
				rotation -= 360;
			}
			if (rotation < minRotation || rotation > maxrotation) {
				// Above maxrotation the torque is -rotateBackForce, and below minRotation the sign
				// flips. With the defaults, a rotation of 60 applies -50.
				float rotdir = -rotateBackForce;
				if (rotation < minRotation) {
					rotdir = -rotdir;
				}
				body.AddTorque (rotdir);
			}
			base.updatePhysicsInner (accelerate, goBack, tilt);
		}
		public override void init (bool realPlayer = false) {
			// The preferences are read again on every init, so skin changes made in the customize
			// screen take effect.
			PonySkin skin = PonyCustomizeScreen.ponySkin;
			skin.readPrefs ();
			skin.apply (ponyAnimation);
			base.init (realPlayer);
		}
	}
}
