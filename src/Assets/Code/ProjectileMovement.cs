/*
 * Each frame, points the projectile image along the body's velocity, rotated -90 degrees about y.
 * changeImageRotation sets the rotation directly, but the next Update overwrites it.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;


namespace Assets.Code {
	public class ProjectileMovement : MonoBehaviour, IMB_Update {
		[SerializeField]
		Transform projectileImage;
		public Rigidbody2D body;
		public void Update () {
			projectileImage.rotation = Quaternion.LookRotation(body.velocity) * Quaternion.Euler(0, -90, 0);
		}

		public void changeImageRotation (Quaternion rotation) {
			projectileImage.rotation = rotation;
		}
	}
}
