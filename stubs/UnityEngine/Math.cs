// Stand-in for the Unity engine's math types: Vector2, Vector3, Quaternion, Color, Rect, LayerMask, Mathf, Random.
using System;

namespace UnityEngine {
  [Serializable]
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 right => new Vector2(1, 0);
    public static Vector2 up => new Vector2(0, 1);

    public float sqrMagnitude => x * x + y * y;
    public float magnitude => (float) Math.Sqrt(sqrMagnitude);
    public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public override bool Equals(object o) => o is Vector2 v && v.x == x && v.y == y;
    public override int GetHashCode() => (x, y).GetHashCode();
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F1}, {y:F1})";
  }

  [Serializable]
  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float) Math.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && v.x == x && v.y == y && v.z == z;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
  }

  [Serializable]
  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      var n = axis.normalized;
      var half = angle * Mathf.Deg2Rad / 2;
      var s = (float) Math.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float) Math.Cos(half));
    }

    /// Unity's order: z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    /// <summary>
    /// A zero forward vector gives the non-unit value (0, 0, 0.5, 0) here: f, r and u are all zero,
    /// so the last branch runs with s2 = 2. Unity instead returns the identity rotation for a zero
    /// viewing vector.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      var f = forward.normalized;
      var r = Vector3.Cross(up, f).normalized;
      var u = Vector3.Cross(f, r);
      // Rotation matrix columns r, u, f to a quaternion.
      float trace = r.x + u.y + f.z;
      if (trace > 0) {
        var s = (float) Math.Sqrt(trace + 1) * 2;
        return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
      }
      if (r.x > u.y && r.x > f.z) {
        var s = (float) Math.Sqrt(1 + r.x - u.y - f.z) * 2;
        return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
      }
      if (u.y > f.z) {
        var s = (float) Math.Sqrt(1 + u.y - r.x - f.z) * 2;
        return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
      }
      var s2 = (float) Math.Sqrt(1 + f.z - r.x - u.y) * 2;
      return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, s2 / 4, (r.y - u.x) / s2);
    }

    public Vector3 eulerAngles {
      get {
        var sinX = Mathf.Clamp(2 * (w * x - y * z), -1, 1);
        float ex = (float) Math.Asin(sinX), ey, ez;
        if (Math.Abs(sinX) < 0.9999f) {
          ey = (float) Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
          ez = (float) Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
        }
        else {
          ey = (float) Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
          ez = 0;
        }
        float deg(float rad) => (rad * Mathf.Rad2Deg % 360 + 360) % 360;
        return new Vector3(deg(ex), deg(ey), deg(ez));
      }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      var t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
  }

  [Serializable]
  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color white => new Color(1, 1, 1);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  [Serializable]
  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  [Serializable]
  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
  }

  public static class Mathf {
    public const float PI = (float) Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Pow(float f, float p) => (float) Math.Pow(f, p);
    public static float Sin(float f) => (float) Math.Sin(f);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Atan2(float y, float x) => (float) Math.Atan2(y, x);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    /// Unity rounds half to even.
    public static int RoundToInt(float f) => (int) Math.Round(f);
    public static int FloorToInt(float f) => (int) Math.Floor(f);
    public static int CeilToInt(float f) => (int) Math.Ceiling(f);

    /// Smooth noise in [0, 1]: value noise with a smoothstep between lattice points.
    public static float PerlinNoise(float x, float y) {
      float hash(int i, int j) {
        var h = unchecked((uint) (i * 374761393 + j * 668265263));
        h = unchecked((h ^ (h >> 13)) * 1274126177);
        return (h & 0xFFFF) / 65535f;
      }
      int xi = FloorToInt(x), yi = FloorToInt(y);
      float fx = x - xi, fy = y - yi;
      float sx = fx * fx * (3 - 2 * fx), sy = fy * fy * (3 - 2 * fy);
      var top = hash(xi, yi) + (hash(xi + 1, yi) - hash(xi, yi)) * sx;
      var bottom = hash(xi, yi + 1) + (hash(xi + 1, yi + 1) - hash(xi, yi + 1)) * sx;
      return top + (bottom - top) * sy;
    }
  }

  public static class Random {
    static System.Random rng = new System.Random();
    /// <summary>
    /// The result lies in [0, 1) here because NextDouble never returns 1, while Unity's
    /// Random.value can return 1.0.
    /// </summary>
    public static float value => (float) rng.NextDouble();
    /// Max exclusive, as Unity's int overload.
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    /// <summary>
    /// The float overload reaches max here only through float rounding, because value stays below
    /// 1. Unity's float Range includes both min and max.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * value;
    public static Vector3 onUnitSphere {
      get {
        var z = Range(-1f, 1f);
        var a = Range(0f, 2 * Mathf.PI);
        var r = (float) Math.Sqrt(1 - z * z);
        return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
      }
    }
  }
}
