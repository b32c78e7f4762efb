// Stand-in for Ferr2D Terrain Tools (Ferr2D_Path, Ferr2DT_PathTerrain, Ferr2DT_TerrainMaterial,
// Ferr2D_Triangulator): paths of vertices, terrains that keep their path and settings, the path's
// Hermite curve and the triangulation of an outline. Building a terrain makes no mesh or collider.
using System.Collections.Generic;
using LibTessDotNet;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
  public List<Vector2> pathVerts = new List<Vector2>();

  // The point at t (0 to 1) between points i and i + 1 on the curve through all the points, with
  // the tangents taken from the neighbours (ends use themselves).
  public static Vector2 HermiteGetPt(IList<Vector2> points, int i, float t) {
    var count = points.Count;
    var p1 = points[i];
    var p2 = points[i + 1 < count ? i + 1 : i];
    var p0 = points[i > 0 ? i - 1 : i];
    var p3 = points[i + 2 < count ? i + 2 : (i + 1 < count ? i + 1 : i)];
    var m1 = (p2 - p0) * 0.5f;
    var m2 = (p3 - p1) * 0.5f;
    var t2 = t * t;
    var t3 = t2 * t;
    return (2 * t3 - 3 * t2 + 1) * p1 + (t3 - 2 * t2 + t) * m1 + (-2 * t3 + 3 * t2) * p2 + (t3 - t2) * m2;
  }
}

public class Ferr2DT_TerrainMaterial : ScriptableObject { }

[RequireComponent(typeof(Ferr2D_Path))]
public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Color vertexColor = Color.white;
  public float fillY;
  public bool createCollider = true;
  [SerializeField] Ferr2DT_TerrainMaterial terrainMaterial;

  public Ferr2D_Path Path {
    get {
      var p = GetComponent<Ferr2D_Path>();
      return p != null ? p : gameObject.AddComponent<Ferr2D_Path>();
    }
  }

  public void ForceMaterial(Ferr2DT_TerrainMaterial material, bool force, bool recreateColliders = true) {
    terrainMaterial = material;
  }

  // Nothing to draw or collide with in the stand-in: the path and settings are what it keeps.
  public void Build(bool skipCollider) { }
}

public static class Ferr2D_Triangulator {
  // Triangulates the closed outline; the points become the triangulation's vertices, which the
  // returned indices refer to. Invert turns every triangle the other way round.
  public static List<int> GetIndicesLibTess(ref List<Vector2> points, bool treatAsPath, bool invert) {
    var tess = new Tess();
    var contour = new ContourVertex[points.Count];
    for (var i = 0; i < points.Count; i++)
      contour[i] = new ContourVertex { Position = new Vec3 { X = points[i].x, Y = points[i].y, Z = 0 } };
    tess.AddContour(contour, ContourOrientation.CounterClockwise);
    tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
    var result = new List<int>(tess.ElementCount * 3);
    for (var i = 0; i < tess.ElementCount; i++) {
      var a = tess.Elements[i * 3];
      var b = tess.Elements[i * 3 + 1];
      var c = tess.Elements[i * 3 + 2];
      result.Add(a);
      result.Add(invert ? c : b);
      result.Add(invert ? b : c);
    }
    points = new List<Vector2>(tess.VertexCount);
    for (var i = 0; i < tess.VertexCount; i++)
      points.Add(new Vector2(tess.Vertices[i].Position.X, tess.Vertices[i].Position.Y));
    return result;
  }
}
