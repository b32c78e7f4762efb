// Stand-in for the Unity engine: AnimationCurve (with Keyframe) and Gradient (with its keys).
using System;
using System.Linq;

namespace UnityEngine {
  [Serializable]
  public struct Keyframe {
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) : this(time, value, 0, 0) { }
    public Keyframe(float time, float value, float inTangent, float outTangent) {
      this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
    }
  }

  [Serializable]
  public class AnimationCurve {
    [SerializeField] Keyframe[] m_Curve;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public Keyframe[] keys {
      get => (Keyframe[]) m_Curve.Clone();
      set => m_Curve = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
    }
    public int length => m_Curve.Length;
    public Keyframe this[int index] => m_Curve[index];

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
      new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

    // Hermite interpolation between the keys; clamped outside them.
    public float Evaluate(float time) {
      var k = m_Curve;
      if (k.Length == 0) return 0;
      if (time <= k[0].time) return k[0].value;
      if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
      var i = 1;
      while (k[i].time < time) i++;
      Keyframe a = k[i - 1], b = k[i];
      var dt = b.time - a.time;
      if (dt <= 0) return b.value;
      var t = (time - a.time) / dt;
      float t2 = t * t, t3 = t2 * t;
      return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt
        + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
    }
  }

  [Serializable]
  public struct GradientColorKey {
    public Color color;
    public float time;
    public GradientColorKey(Color col, float time) { color = col; this.time = time; }
  }

  [Serializable]
  public struct GradientAlphaKey {
    public float alpha, time;
    public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
  }

  [Serializable]
  public class Gradient {
    [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
    [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };


    public Color Evaluate(float time) {
      var c = eval(m_ColorKeys.Select(k => (k.time, (Vector4) k.color)).ToArray(), time);
      var a = eval(m_AlphaKeys.Select(k => (k.time, new Vector4(k.alpha, 0, 0, 0))).ToArray(), time);
      return new Color(c.x, c.y, c.z, a.x);
    }

    Vector4 eval((float time, Vector4 v)[] keys, float t) {
      if (keys.Length == 0) return new Vector4(1, 1, 1, 1);
      if (t <= keys[0].time) return keys[0].v;
      for (var i = 1; i < keys.Length; i++)
        if (t <= keys[i].time) {
          var f = (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
          return keys[i - 1].v + (keys[i].v - keys[i - 1].v) * f;
        }
      return keys[keys.Length - 1].v;
    }
  }
}
