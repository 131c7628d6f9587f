// Stand-in for the Unity engine's 2D physics: bodies keep velocity and move by it each fixed step; no collision detection.
using System;
using System.Linq;

namespace UnityEngine {
  public enum ForceMode2D { Force, Impulse }
  public enum RigidbodyInterpolation2D { Interpolate }

  public static class Physics2D {
    /// Kept for the game to read; with no ground to stand on, bodies are not pulled by it.
    public static Vector2 gravity = new Vector2(0, -9.81f);
  }

  public class Rigidbody2D : Component {
    public Vector2 velocity;
    /// Degrees per second.
    public float angularVelocity;
    public RigidbodyInterpolation2D interpolation;

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
    /// Degrees around z.
    public float rotation {
      get => transform.eulerAngles.z;
      set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public void MovePosition(Vector2 p) => position = p;
    public void MoveRotation(float angle) => rotation = angle;
    /// A body of mass 1 and inertia 1.
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
      velocity += force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
      angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);

    /// Every body moves in world space by its own velocity (a parent's move doesn't carry a child body along),
    /// so all new poses are found first and then set, parents before children.
    internal static void simulate(float dt) {
      var bodies = Object.FindObjectsOfType<Rigidbody2D>();
      var poses = bodies.Select(b => (b.position + b.velocity * dt, b.rotation + b.angularVelocity * dt)).ToArray();
      for (var i = 0; i < bodies.Length; i++) (bodies[i].position, bodies[i].rotation) = poses[i];
    }
  }

  public class PhysicsMaterial2D : Object {
    public float bounciness;
  }

  public class Collider2D : Behaviour {
    public PhysicsMaterial2D sharedMaterial;
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
  }

  public class Collision2D {
    public Collider2D collider { get; }
    public Rigidbody2D rigidbody => collider.attachedRigidbody;
    public GameObject gameObject => collider.gameObject;
    public Vector2 relativeVelocity { get; }
    public ContactPoint2D[] contacts { get; }

    /// What `self` meets: the other collider, a contact half way between them.
    internal Collision2D(Collider2D self, Collider2D other) {
      collider = other;
      Vector2 velocity(Collider2D c) => c.attachedRigidbody != null ? c.attachedRigidbody.velocity : Vector2.zero;
      relativeVelocity = velocity(other) - velocity(self);
      Vector2 a = self.transform.position, b = other.transform.position;
      contacts = new[] { new ContactPoint2D { point = (a + b) / 2, normal = (a - b).normalized } };
    }
  }

  public struct ContactPoint2D {
    public Vector2 point { get; internal set; }
    public Vector2 normal { get; internal set; }
  }

  public class HingeJoint2D : Behaviour {
    public Rigidbody2D connectedBody;
    public Vector2 anchor, connectedAnchor;
    public bool autoConfigureConnectedAnchor = true;
    /// Degrees per second of the connected body relative to this one.
    public float jointSpeed => (connectedBody != null ? connectedBody.angularVelocity : 0) -
      (GetComponent<Rigidbody2D>()?.angularVelocity ?? 0);
  }
}
