// Stand-in for the Unity engine: Quaternion, a rotation (Unity's conventions: Euler order Z, X, Y).
using System;

namespace UnityEngine {
  [Serializable]
  public struct Quaternion : IEquatable<Quaternion> {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      // v + 2w(u x v) + 2u x (u x v)
      var u = new Vector3(q.x, q.y, q.z);
      var t = Vector3.cross(u, v) * 2;
      return v + t * q.w + Vector3.cross(u, t);
    }

    internal static float dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    
    /// <summary>
    /// This is internal and lower-case; Unity's counterpart is the public Quaternion.AngleAxis,
    /// which callers outside this assembly do not get from the stub.
    /// </summary>
    internal static Quaternion angleAxis(float angle, Vector3 axis) {
      var n = axis.normalized; var h = angle * Mathf.Deg2Rad / 2; var s = (float) Math.Sin(h);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float) Math.Cos(h));
    }

    public static Quaternion Euler(float x, float y, float z) =>
      angleAxis(y, Vector3.up) * angleAxis(x, Vector3.right) * angleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public Vector3 eulerAngles {
      get {
        // inverse of Euler: R = Ry * Rx * Rz
        var sx = 2 * (w * x - y * z);
        float ex, ey, ez;
        if (Math.Abs(sx) > 0.9999f) {
          ex = Math.Sign(sx) * 90f;
          ey = (float) Math.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) * Mathf.Rad2Deg;
          ez = 0;
        } else {
          ex = (float) Math.Asin(sx) * Mathf.Rad2Deg;
          ey = (float) Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
          ez = (float) Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
        }
        return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
      }
      set => this = Euler(value);
    }

    public Quaternion normalized {
      get {
        var m = (float) Math.Sqrt(dot(this, this));
        // Below a magnitude of 1e-6 this gives identity, while Unity's Normalize does so only
        // below Mathf.Epsilon, so a tiny nonzero quaternion that Unity would rescale comes back as
        // identity here.
        return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
      }
    }

    public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
      var f = from.normalized; var t = to.normalized; var d = Vector3.Dot(f, t);
      if (d < -0.999999f) {
        var axis = Vector3.cross(Vector3.right, f);
        if (axis.sqrMagnitude < 1e-6f) axis = Vector3.cross(Vector3.up, f);
        return angleAxis(180, axis);
      }
      var c = Vector3.cross(f, t);
      return new Quaternion(c.x, c.y, c.z, 1 + d).normalized;
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
      var f = forward.normalized;
      // A zero forward returns identity silently; Unity also returns identity but logs a message
      // as well.
      if (f.sqrMagnitude < 1e-10f) return identity;
      var r = Vector3.cross(upwards, f).normalized;
      if (r.sqrMagnitude < 1e-10f) return FromToRotation(Vector3.forward, f);
      var u = Vector3.cross(f, r);
      // rotation matrix with columns r, u, f
      float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
      var tr = m00 + m11 + m22;
      Quaternion q;
      if (tr > 0) {
        var s = (float) Math.Sqrt(tr + 1) * 2;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
      } else if (m00 > m11 && m00 > m22) {
        var s = (float) Math.Sqrt(1 + m00 - m11 - m22) * 2;
        q = new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        var s = (float) Math.Sqrt(1 + m11 - m00 - m22) * 2;
        q = new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        var s = (float) Math.Sqrt(1 + m22 - m00 - m11) * 2;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
      }
      return q.normalized;
    }

    static Quaternion lerp(Quaternion a, Quaternion b, float t) {
      if (dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) {
      var d = dot(a, b);
      if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
      if (d > 0.9995f) return lerp(a, b, t);
      var th = (float) Math.Acos(d); var s = (float) Math.Sin(th);
      var wa = (float) Math.Sin((1 - t) * th) / s; var wb = (float) Math.Sin(t * th) / s;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    public bool Equals(Quaternion o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
    public override bool Equals(object o) => o is Quaternion q && Equals(q);
    /// <summary>
    /// HashCode.Combine seeds this hash per process, so it differs between runs, unlike Unity's
    /// fixed hash of the four components.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
  }
}
