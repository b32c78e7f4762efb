// Stand-in for the Unity engine: Color and Color32.
using System;

namespace UnityEngine {
  [Serializable]
  public struct Color : IEquatable<Color> {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }

    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
    public static Color clear => new Color(0, 0, 0, 0);

    public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
    public static Color LerpUnclamped(Color x, Color y, float t) =>
      new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);

    public static void RGBToHSV(Color c, out float h, out float s, out float v) {
      var max = Math.Max(c.r, Math.Max(c.g, c.b));
      var d = max - Math.Min(c.r, Math.Min(c.g, c.b));
      v = max;
      s = max > 0 ? d / max : 0;
      if (d <= 0) { h = 0; return; }
      h = max == c.r ? (c.g - c.b) / d : max == c.g ? 2 + (c.b - c.r) / d : 4 + (c.r - c.g) / d;
      h /= 6;
      if (h < 0) h += 1;
    }

    public static Color HSVToRGB(float h, float s, float v) {
      var h6 = (h - (float) Math.Floor(h)) * 6;
      var i = (int) Math.Floor(h6);
      var f = h6 - i;
      float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
      switch (i % 6) {
        case 0: return new Color(v, t, p);
        case 1: return new Color(q, v, p);
        case 2: return new Color(p, v, t);
        case 3: return new Color(p, q, v);
        case 4: return new Color(t, p, v);
        default: return new Color(v, p, q);
      }
    }

    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
    public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
    public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

    public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
    public override bool Equals(object o) => o is Color c && Equals(c);
    /// <summary>
    /// HashCode.Combine is seeded afresh in each process, so this hash changes from run to run;
    /// Unity's Color hash is a fixed formula of the channel hashes and stays the same every run.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  [Serializable]
  public struct Color32 : IEquatable<Color32> {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    static byte toByte(float f) => (byte) Math.Round(Mathf.Clamp01(f) * 255);
    public static implicit operator Color32(Color c) => new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

    public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
    public override bool Equals(object o) => o is Color32 c && Equals(c);
    /// <summary>
    /// This hash is also seeded per process, unlike Unity's Color32 hash, which is fixed across
    /// runs.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
  }
}
