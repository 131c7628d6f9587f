using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car on wheels: go speeds it up along its nose, back brakes and then reverses, tilt turns
  /// it. Its body's velocity and spin carry it (the engine moves the body by them); the wheels
  /// turn with the speed.
  /// </summary>
  public class Car : BaseCar {
    [Header("Driving")]
    public float maxSpeed = 15, acceleration = 8, brakeDeceleration = 20, maxReverseSpeed = 5;
    /// <summary>How fast the car slows down with neither go nor back.</summary>
    public float rollDeceleration = 2;
    /// <summary>Degrees a second at full tilt, and how fast the turning follows the tilt.</summary>
    public float tiltSpeed = 180, tiltAcceleration = 360;
    public float wheelRadius = 0.5f;

    public override float getCurrentSpeedRatio() => Mathf.Clamp01(Mathf.Abs(calcForwardVelocity()) / maxSpeed);

    /// <summary>The speed along the car's nose, negative when going back.</summary>
    protected float calcForwardVelocity() => Vector3.Dot(body.velocity, body.transform.right);

    public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
      var dt = Time.fixedDeltaTime;
      var velocity = calcForwardVelocity();
      float target, rate;
      if (accelerate) {
        target = maxSpeed * boost;
        rate = acceleration * boost;
      } else if (goBack) {
        target = -maxReverseSpeed;
        rate = velocity > 0 ? brakeDeceleration : acceleration;
      } else {
        target = 0;
        rate = rollDeceleration;
      }
      var newVelocity = moveTowards(velocity, target, rate * dt);
      // Only the speed along the nose changes, so pushes from level objects keep the rest.
      body.velocity += (Vector2) body.transform.right * (newVelocity - velocity);
      // Tilting right turns the car clockwise.
      body.angularVelocity = moveTowards(body.angularVelocity, -tilt * tiltSpeed, tiltAcceleration * dt);
      if (wheelPositionsLocked) return;
      foreach (var wheel in wheels) wheel.angularVelocity = -newVelocity / wheelRadius * Mathf.Rad2Deg;
    }

    static float moveTowards(float from, float to, float maxDelta) => Mathf.Clamp(to, from - maxDelta, from + maxDelta);
  }
}
