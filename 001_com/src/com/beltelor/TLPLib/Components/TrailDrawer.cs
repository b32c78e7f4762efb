using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.TLPLib.Components {
  /// <summary>
  /// Draws a trail behind this object with a LineRenderer. With a forced world speed set, the
  /// trail's points drift by that speed, as if the object were moving while it stays in place.
  /// </summary>
  public class TrailDrawer : MonoBehaviour {
    [SerializeField] LineRenderer _lineRenderer;
    [SerializeField] float _lifetime = .5f;

    struct Point {
      public Vector3 position;
      public float time;
    }

    readonly List<Point> points = new List<Point>();
    Vector3 forcedWorldSpeed;

    public void setForcedWorldSpeed(Vector3 speed) => forcedWorldSpeed = speed;

    public void Update() {
      var now = Time.time;
      var drift = forcedWorldSpeed * Time.deltaTime;
      for (var i = 0; i < points.Count; i++) {
        var p = points[i];
        p.position += drift;
        points[i] = p;
      }
      points.Add(new Point { position = transform.position, time = now });
      points.RemoveAll(p => now - p.time > _lifetime);

      if (!_lineRenderer) return;
      _lineRenderer.positionCount = points.Count;
      for (var i = 0; i < points.Count; i++) _lineRenderer.SetPosition(i, points[i].position);
    }

    public void OnDisable() => points.Clear();
  }
}
