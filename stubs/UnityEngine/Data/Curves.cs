// Stand-in for the Unity engine: AnimationCurve and Gradient.
using System;
using System.Linq;

namespace UnityEngine {
  [Serializable]
  internal struct Keyframe {
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
  }

  [Serializable]
  public class AnimationCurve {
    [SerializeField] Keyframe[] m_Curve;
    internal AnimationCurve(params Keyframe[] keys) { m_Curve = keys.OrderBy(k => k.time).ToArray(); }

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
  public class Gradient {
    // (time, colour) and (time, alpha) keys, as the inspector sets them; white by default
    [SerializeField] (float time, Color color)[] m_ColorKeys = { (0, Color.white), (1, Color.white) };
    [SerializeField] (float time, float alpha)[] m_AlphaKeys = { (0, 1), (1, 1) };

    public Color Evaluate(float time) {
      var c = eval(m_ColorKeys.Select(k => (k.time, (Vector4) k.color)).ToArray(), time);
      var a = eval(m_AlphaKeys.Select(k => (k.time, new Vector4(k.alpha, 0, 0, 0))).ToArray(), time);
      return new Color(c.x, c.y, c.z, a.x);
    }

    static Vector4 eval((float time, Vector4 v)[] keys, float t) {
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
