/*
 * Holds inspector data for a car's projectile shot: the prefab, spawn point, particles, and the
 * force, lifetime and cooldown numbers.
 */
using UnityEngine;


namespace Assets.Code {
	public class CarProjectileBinding : MonoBehaviour {
		public ProjectileMovement projectilePrefab;
		public Transform shotPosition;

		public float pushBackForce = 10;
		public float fireForce = 30;
		public float projectileDecayTimer = 3;
		public float fireCooldown = 1;
		public ParticleSystem particles;
	}
}
