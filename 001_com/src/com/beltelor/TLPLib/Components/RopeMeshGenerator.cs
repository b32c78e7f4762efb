/*
 * Turns a chain of transforms into a flat strip mesh: update samples a Catmull-Rom curve through
 * their positions in the mesh filter's local space, then puts two vertices either side of each
 * sample, width apart, and joins neighbouring pairs with two triangles. The constructor attaches
 * the mesh and builds it once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.TLPLib.Components {
  /// <summary>
  /// Builds a flat rope mesh of a given width along a chain of transforms: a smooth curve (a
  /// Catmull-Rom spline) through their positions, with subSegments pieces between each two.
  /// <see cref="update"/> rebuilds it after the transforms have moved.
  /// </summary>
  public class RopeMeshGenerator {
    readonly int subSegments;
    readonly float width;
    readonly Transform[] segments;
    readonly MeshFilter meshFilter;
    readonly Mesh mesh;
    readonly List<Vector3> points = new List<Vector3>();

    public RopeMeshGenerator(int subSegments, float width, Transform[] segments, MeshFilter meshFilter) {
      // At least one sample per span, so the step s / subSegments never divides by zero.
      this.subSegments = Mathf.Max(1, subSegments);
      this.width = width;
      this.segments = segments;
      this.meshFilter = meshFilter;
      mesh = new Mesh();
      meshFilter.mesh = mesh;
      update();
    }

    static Vector3 catmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
      var t2 = t * t;
      var t3 = t2 * t;
      return 0.5f * (
        2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3
      );
    }

    Vector3 local(int i) {
      // Clamping repeats the end points as the missing neighbours before the first and after the
      // last transform; with 3 transforms, local(-1) and local(3) give transforms 0 and 2.
      var clamped = Mathf.Clamp(i, 0, segments.Length - 1);
      return meshFilter.transform.InverseTransformPoint(segments[clamped].position);
    }

    public void update() {
      if (segments.Length < 2) return;
      points.Clear();
      for (var i = 0; i < segments.Length - 1; i++) {
        var p0 = local(i - 1);
        var p1 = local(i);
        var p2 = local(i + 1);
        var p3 = local(i + 2);
        for (var s = 0; s < subSegments; s++) points.Add(catmullRom(p0, p1, p2, p3, s / (float) subSegments));
      }
      // The inner loop stops short of t = 1, so the last transform is added by hand; 3 transforms
      // with 4 sub-segments make 2 × 4 + 1 = 9 points.
      points.Add(local(segments.Length - 1));

      var n = points.Count;
      var vertices = new Vector3[n * 2];
      var uv = new Vector2[n * 2];
      var length = 0f;
      for (var i = 0; i < n; i++) {
        if (i > 0) length += Vector3.Distance(points[i - 1], points[i]);
        var dir = (points[Mathf.Min(i + 1, n - 1)] - points[Mathf.Max(i - 1, 0)]).normalized;
        // Perpendicular in the XY plane only, so the strip lies flat facing Z.
        var side = new Vector3(-dir.y, dir.x, 0) * (width / 2);
        vertices[i * 2] = points[i] + side;
        vertices[i * 2 + 1] = points[i] - side;
        uv[i * 2] = new Vector2(length, 1);
        uv[i * 2 + 1] = new Vector2(length, 0);
      }

      var triangles = new int[(n - 1) * 6];
      for (var i = 0; i < n - 1; i++) {
        var v = i * 2;
        var t = i * 6;
        triangles[t] = v;
        triangles[t + 1] = v + 2;
        triangles[t + 2] = v + 1;
        triangles[t + 3] = v + 1;
        triangles[t + 4] = v + 2;
        triangles[t + 5] = v + 3;
      }

      mesh.Clear();
      mesh.vertices = vertices;
      mesh.uv = uv;
      mesh.triangles = triangles;
    }
  }
}
