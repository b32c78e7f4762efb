// Stand-in for LibTessDotNet (polygon tessellation): the contours its callers give are split
// into triangles by ear clipping, with the even-odd rule deciding what is inside (contours inside
// an odd number of others are holes, bridged into the contour around them).
using System;
using System.Collections.Generic;

namespace LibTessDotNet {
  public struct Vec3 {
    public float X, Y, Z;
  }

  public struct ContourVertex {
    public Vec3 Position;
  }

  public enum ContourOrientation { CounterClockwise }
  public enum WindingRule { EvenOdd }
  public enum ElementType { Polygons }

  public class Tess {
    readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();

    public ContourVertex[] Vertices { get; private set; }
    public int VertexCount { get; private set; }
    public int[] Elements { get; private set; }
    public int ElementCount { get; private set; }

    // Under the even-odd rule the direction of a contour does not change what is inside.
    public void AddContour(ContourVertex[] vertices, ContourOrientation forceOrientation) {
      contours.Add(vertices);
    }

    // Only triangles (polySize 3) are made.
    public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize) {
      var verts = new List<ContourVertex>();
      var rings = new List<List<int>>();
      foreach (var c in contours) {
        var ring = new List<int>();
        foreach (var v in c) {
          if (ring.Count > 0 && same(verts[ring[ring.Count - 1]], v)) continue;
          verts.Add(v);
          ring.Add(verts.Count - 1);
        }
        while (ring.Count > 1 && same(verts[ring[0]], verts[ring[ring.Count - 1]])) ring.RemoveAt(ring.Count - 1);
        if (ring.Count >= 3 && Math.Abs(area(verts, ring)) > 0) rings.Add(ring);
      }

      // Depth = how many other rings hold this one; even depth is filled, odd depth is a hole.
      var depth = new int[rings.Count];
      var parent = new int[rings.Count];
      for (var i = 0; i < rings.Count; i++) {
        parent[i] = -1;
        var p = verts[rings[i][0]].Position;
        for (var j = 0; j < rings.Count; j++) {
          if (i == j || !inside(verts, rings[j], p.X, p.Y)) continue;
          depth[i]++;
          if (parent[i] == -1 || Math.Abs(area(verts, rings[j])) < Math.Abs(area(verts, rings[parent[i]]))) parent[i] = j;
        }
      }

      var triangles = new List<int>();
      for (var i = 0; i < rings.Count; i++) {
        if (depth[i] % 2 != 0) continue;
        var outer = new List<int>(rings[i]);
        if (area(verts, outer) < 0) outer.Reverse();
        var holes = new List<List<int>>();
        for (var j = 0; j < rings.Count; j++) {
          if (depth[j] % 2 == 1 && parent[j] == i) {
            var hole = new List<int>(rings[j]);
            if (area(verts, hole) > 0) hole.Reverse();
            holes.Add(hole);
          }
        }
        // Holes are bridged from their rightmost vertex, rightmost hole first.
        holes.Sort((a, b) => maxX(verts, b).CompareTo(maxX(verts, a)));
        foreach (var hole in holes) outer = bridge(verts, outer, hole);
        earClip(verts, outer, triangles);
      }

      Vertices = verts.ToArray();
      VertexCount = verts.Count;
      Elements = triangles.ToArray();
      ElementCount = triangles.Count / 3;
    }

    static bool same(ContourVertex a, ContourVertex b) =>
      a.Position.X == b.Position.X && a.Position.Y == b.Position.Y;

    static double area(List<ContourVertex> v, List<int> ring) {
      double a = 0;
      for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
        var p = v[ring[j]].Position;
        var q = v[ring[i]].Position;
        a += (double) p.X * q.Y - (double) q.X * p.Y;
      }
      return a / 2;
    }

    static float maxX(List<ContourVertex> v, List<int> ring) {
      var m = float.MinValue;
      foreach (var i in ring) m = Math.Max(m, v[i].Position.X);
      return m;
    }

    static bool inside(List<ContourVertex> v, List<int> ring, float x, float y) {
      var result = false;
      for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
        var a = v[ring[i]].Position;
        var b = v[ring[j]].Position;
        if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X) result = !result;
      }
      return result;
    }

    static double cross(Vec3 o, Vec3 a, Vec3 b) =>
      ((double) a.X - o.X) * ((double) b.Y - o.Y) - ((double) a.Y - o.Y) * ((double) b.X - o.X);

    static bool segmentsCross(Vec3 a, Vec3 b, Vec3 c, Vec3 d) {
      double d1 = cross(c, d, a), d2 = cross(c, d, b), d3 = cross(a, b, c), d4 = cross(a, b, d);
      return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
    }

    static bool crossesAny(List<ContourVertex> v, List<int> ring, Vec3 a, Vec3 b) {
      for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
        if (segmentsCross(a, b, v[ring[j]].Position, v[ring[i]].Position)) return true;
      }
      return false;
    }

    // Joins the hole into the outer ring through its rightmost vertex and the nearest outer vertex
    // that it sees, walking the hole and coming back along the same cut.
    static List<int> bridge(List<ContourVertex> v, List<int> outer, List<int> hole) {
      var hi = 0;
      for (var i = 1; i < hole.Count; i++) if (v[hole[i]].Position.X > v[hole[hi]].Position.X) hi = i;
      var m = v[hole[hi]].Position;
      var best = -1;
      var bestDist = double.MaxValue;
      for (var i = 0; i < outer.Count; i++) {
        var p = v[outer[i]].Position;
        var dist = ((double) p.X - m.X) * ((double) p.X - m.X) + ((double) p.Y - m.Y) * ((double) p.Y - m.Y);
        if (dist >= bestDist) continue;
        if (crossesAny(v, outer, m, p) || crossesAny(v, hole, m, p)) continue;
        // The cut must leave the outer vertex into the filled side.
        var prev = v[outer[(i + outer.Count - 1) % outer.Count]].Position;
        var next = v[outer[(i + 1) % outer.Count]].Position;
        if (!inCone(prev, p, next, m)) continue;
        best = i;
        bestDist = dist;
      }
      if (best == -1) best = 0;
      var result = new List<int>(outer.Count + hole.Count + 2);
      for (var i = 0; i <= best; i++) result.Add(outer[i]);
      for (var k = 0; k <= hole.Count; k++) result.Add(hole[(hi + k) % hole.Count]);
      for (var i = best; i < outer.Count; i++) result.Add(outer[i]);
      return result;
    }

    // Whether the direction from p towards m lies inside the counter-clockwise corner prev-p-next.
    static bool inCone(Vec3 prev, Vec3 p, Vec3 next, Vec3 m) {
      if (cross(prev, p, next) >= 0) return cross(p, next, m) >= 0 && cross(prev, p, m) >= 0;
      return cross(p, next, m) >= 0 || cross(prev, p, m) >= 0;
    }

    static void earClip(List<ContourVertex> v, List<int> ring, List<int> triangles) {
      var idx = new List<int>(ring);
      // Every round cuts one corner off, so this ends.
      while (idx.Count > 3) {
        var found = false;
        for (var i = 0; i < idx.Count; i++) {
          int a = idx[(i + idx.Count - 1) % idx.Count], b = idx[i], c = idx[(i + 1) % idx.Count];
          if (!isEar(v, idx, a, b, c)) continue;
          triangles.Add(a); triangles.Add(b); triangles.Add(c);
          idx.RemoveAt(i);
          found = true;
          break;
        }
        if (!found) {
          // Nothing is a clean ear (rounding on a cut): take the flattest convex corner.
          var cut = 0;
          for (var i = 0; i < idx.Count; i++) {
            var a = v[idx[(i + idx.Count - 1) % idx.Count]].Position;
            var c = v[idx[(i + 1) % idx.Count]].Position;
            if (cross(a, v[idx[i]].Position, c) >= 0) { cut = i; break; }
          }
          triangles.Add(idx[(cut + idx.Count - 1) % idx.Count]);
          triangles.Add(idx[cut]);
          triangles.Add(idx[(cut + 1) % idx.Count]);
          idx.RemoveAt(cut);
        }
      }
      if (idx.Count == 3 && cross(v[idx[0]].Position, v[idx[1]].Position, v[idx[2]].Position) > 0) {
        triangles.Add(idx[0]); triangles.Add(idx[1]); triangles.Add(idx[2]);
      }
    }

    static bool isEar(List<ContourVertex> v, List<int> idx, int a, int b, int c) {
      Vec3 pa = v[a].Position, pb = v[b].Position, pc = v[c].Position;
      if (cross(pa, pb, pc) <= 0) return false;
      foreach (var i in idx) {
        var p = v[i].Position;
        if (i == a || i == b || i == c) continue;
        if ((p.X == pa.X && p.Y == pa.Y) || (p.X == pb.X && p.Y == pb.Y) || (p.X == pc.X && p.Y == pc.Y)) continue;
        if (cross(pa, pb, p) >= 0 && cross(pb, pc, p) >= 0 && cross(pc, pa, p) >= 0) return false;
      }
      return true;
    }
  }
}
