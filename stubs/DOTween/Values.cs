// Stand-in for DOTween (DG.Tweening): how each kind of value is placed between its start and end
// (DOTween's plugins), and its paths.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  static class Values {
    internal struct Kind<T, TOpt> where TOpt : struct {
      public Func<T, T, T> add;
      public Func<TweenerCore<T, T, TOpt>, float, T> evaluate;
    }

    internal static readonly Kind<Vector2, VectorOptions> vector2 = new Kind<Vector2, VectorOptions> {
      add = (a, b) => a + b,
      evaluate = (t, e) => Vector2.LerpUnclamped(t.startValue, t.endValue, e)
    };
    internal static readonly Kind<Vector3, VectorOptions> vector3 = new Kind<Vector3, VectorOptions> {
      add = (a, b) => a + b,
      evaluate = (t, e) => Vector3.LerpUnclamped(t.startValue, t.endValue, e)
    };
    internal static readonly Kind<Quaternion, QuaternionOptions> quaternion = new Kind<Quaternion, QuaternionOptions> {
      add = (a, b) => a * b,
      evaluate = (t, e) => Quaternion.SlerpUnclamped(t.startValue, t.endValue, e)
    };
    internal static readonly Kind<Color, ColorOptions> color = new Kind<Color, ColorOptions> {
      add = (a, b) => a + b,
      evaluate = (t, e) => {
        var c = Color.LerpUnclamped(t.startValue, t.endValue, e);
        if (!t.plugOptions.alphaOnly) return c;
        var current = t.getter();
        current.a = c.a;
        return current;
      }
    };

    // Only one axis moves; the others keep what the target has.
    internal static Kind<Vector3, VectorOptions> axis(int index) => new Kind<Vector3, VectorOptions> {
      add = (a, b) => a + b,
      evaluate = (t, e) => {
        var v = t.getter();
        v[index] = t.startValue[index] + (t.endValue[index] - t.startValue[index]) * e;
        return v;
      }
    };

    internal static TweenerCore<T, T, TOpt> tween<T, TOpt>(
      DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Kind<T, TOpt> kind,
      object target = null
    ) where TOpt : struct {
      var t = new TweenerCore<T, T, TOpt> {
        getter = getter, setter = setter, endValue = endValue, duration = duration, target = target,
        read = v => v, add = kind.add, evaluate = kind.evaluate
      };
      TweenManager.add(t);
      return t;
    }
  }

  // The way a path tween goes: its waypoints, walked at an even speed.
  public class Path {
    internal Vector3[] wps;
    internal PathType type;
    internal int resolution;
    Vector3[] points;
    float[] lengths;

    internal Path(PathType type, Vector3[] wps, int resolution) {
      this.type = type;
      this.wps = wps;
      this.resolution = Math.Max(1, resolution);
    }

    // The path starts where the target is; a closed path ends there again.
    internal void prepare(Vector3 start, bool closed) {
      var all = new List<Vector3> { start };
      all.AddRange(wps);
      if (closed) all.Add(start);
      var pts = new List<Vector3>();
      for (var i = 0; i < all.Count - 1; i++) {
        var steps = type == PathType.Linear ? 1 : resolution;
        for (var s = 0; s < steps; s++) pts.Add(segment(all, i, (float) s / steps, closed));
      }
      pts.Add(all[all.Count - 1]);
      points = pts.ToArray();
      lengths = new float[points.Length];
      for (var i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
    }

    Vector3 segment(List<Vector3> all, int i, float t, bool closed) {
      if (type == PathType.Linear) return Vector3.LerpUnclamped(all[i], all[i + 1], t);
      var n = all.Count;
      Vector3 p0 = i > 0 ? all[i - 1] : (closed ? all[n - 2] : all[i]);
      Vector3 p1 = all[i], p2 = all[i + 1];
      Vector3 p3 = i + 2 < n ? all[i + 2] : (closed ? all[1] : all[i + 1]);
      var t2 = t * t;
      var t3 = t2 * t;
      return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
    }

    internal Vector3 at(float fraction) {
      if (points == null || points.Length == 0) return Vector3.zero;
      var total = lengths[lengths.Length - 1];
      if (total <= 0) return points[0];
      var d = Math.Max(0, Math.Min(1, fraction)) * total;
      for (var i = 1; i < points.Length; i++) {
        if (lengths[i] >= d) {
          var seg = lengths[i] - lengths[i - 1];
          return seg <= 0 ? points[i] : Vector3.LerpUnclamped(points[i - 1], points[i], (d - lengths[i - 1]) / seg);
        }
      }
      return points[points.Length - 1];
    }
  }
}
