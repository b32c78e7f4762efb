using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween.path {
  /// <summary>Points joined by straight segments; a position is picked by the fraction of the length (0..1).</summary>
  [Serializable]
  public class Vector3Path {
    [SerializeField] Vector3[] _points = new Vector3[0];
    [SerializeField] Transform _relativeTo;

    public Vector3Path(Vector3[] points, Transform relativeTo = null) {
      _points = points;
      _relativeTo = relativeTo;
    }

    Vector3 point(int i) => _relativeTo ? _relativeTo.TransformPoint(_points[i]) : _points[i];

    public Vector3 evaluate(float percentage) {
      if (_points.Length == 0) return Vector3.zero;
      if (_points.Length == 1) return point(0);
      var total = 0f;
      for (var i = 1; i < _points.Length; i++) total += Vector3.Distance(point(i - 1), point(i));
      var left = Mathf.Clamp01(percentage) * total;
      for (var i = 1; i < _points.Length; i++) {
        var a = point(i - 1);
        var b = point(i);
        var length = Vector3.Distance(a, b);
        if (left <= length) return length <= 0 ? b : Vector3.Lerp(a, b, left / length);
        left -= length;
      }
      return point(_points.Length - 1);
    }
  }

  /// <summary>Holds a <see cref="Vector3Path"/> whose points are relative to this object's transform.</summary>
  public class Vector3PathBehaviour : MonoBehaviour {
    [SerializeField] Vector3[] _points = new Vector3[0];

    public Vector3Path path => new Vector3Path(_points, transform);
  }
}
