/*
 * Cuts a rectangular image into jigsaw pieces and builds meshes for them. The constructor picks
 * one shape per grid edge: border edges are straight, and inner edges are random polylines from
 * the binding, kept as is or mirrored. For a piece, getPolyline(int, int) joins its four edges
 * into one closed outline in a 100 by 100 square, with y growing with the row index. getPart
 * triangulates that outline with UVs into the whole image, getPartInset shrinks it with Clipper,
 * and getPartContour turns it into a band along the edge. All vertices are scaled by vertScale.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.vendor.ClipperLib;
using LibTessDotNet;
using UnityEngine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.modules.puzzle {
  public class PuzzlePartsGenerator {
    public const int PUZZLE_PART_WIDTH = 100;
    public const int HALF_PUZZLE_PART_WIDTH = PUZZLE_PART_WIDTH / 2;
    readonly int columnCount;
    readonly int rowCount;
    static readonly ImmutableList<Vector2> line = ImmutableList.Create(new Vector2(0, 0), new Vector2(100, 0));

    /// <summary>
    /// Indexed [column, edge row], where edge row y is the top of piece row y and the bottom of row
    /// y - 1, so rows 0 and rowCount are the borders. verticalPolylines is indexed [edge column,
    /// row] in the same way.
    /// </summary>
    readonly Tpl<ImmutableList<Vector2>, PolylineOrientation>[,] horizontalPolylines;
    readonly Tpl<ImmutableList<Vector2>, PolylineOrientation>[,] verticalPolylines;
    readonly float xw;
    readonly float yw;
    readonly float vertScale;

    public PuzzlePartsGenerator(
      Rng rng, int columnCount, int rowCount, float puzzleWorldHeight, PuzzlePolylinesBinding polylinesBinding
    ) {
      this.columnCount = columnCount;
      this.rowCount = rowCount;
      // Maps polyline units to world units so the rows fill puzzleWorldHeight: height 6 with 3
      // rows gives 6 / 300 = 0.02, so a piece 100 units wide is 2 world units tall; x uses the
      // same factor.
      vertScale = puzzleWorldHeight / (rowCount * PUZZLE_PART_WIDTH);

      horizontalPolylines = new Tpl<ImmutableList<Vector2>, PolylineOrientation>[columnCount, rowCount + 1];
      verticalPolylines = new Tpl<ImmutableList<Vector2>, PolylineOrientation>[columnCount + 1, rowCount];

      // One rng goes by ref through the horizontal pass and then the vertical one, so the draws
      // happen in that fixed order.
      arrangePolylinesForPartConstruction(
        horizontalPolylines, columnCount, rowCount + 1,
        (x, y) => y == 0 || y == rowCount,
        polylinesBinding, ref rng
      );
      arrangePolylinesForPartConstruction(
        verticalPolylines, columnCount + 1, rowCount,
        (x, y) => x == 0 || x == columnCount,
        polylinesBinding, ref rng
      );

      // UV size of one piece: with 4 columns, each piece spans 0.25 of the texture width.
      xw = 1f / columnCount;
      yw = 1f / rowCount;
    }

    static void arrangePolylinesForPartConstruction(
      Tpl<ImmutableList<Vector2>, PolylineOrientation>[,] polylines, int columnCount, int rowCount,
      Fn<int, int, bool> coordinatePredicate,
      PuzzlePolylinesBinding polylinesBinding, ref Rng rng
    ) {
      for (var x = 0; x < columnCount; x++) {
        for (var y = 0; y < rowCount; y++) {
          polylines[x, y] =
            coordinatePredicate(x, y)
              ? new Tpl<ImmutableList<Vector2>, PolylineOrientation>(line, PolylineOrientation.A)
              : orientateRngPolyline(polylinesBinding, ref rng);
        }
      }
    }

    enum PolylineOrientation : byte { A, B }

    static Tpl<ImmutableList<Vector2>, PolylineOrientation> orientateRngPolyline(
      PuzzlePolylinesBinding polylines, ref Rng rng
    ) =>
      F.t(
        polylines.polylines.random(ref rng).pathVerts.ToImmutableList(),
        rng.nextBool(ref rng) ? PolylineOrientation.A : PolylineOrientation.B
      );

    static IEnumerable<Vector2> getPolyline(Tpl<ImmutableList<Vector2>, PolylineOrientation> part) {
      var rounded = PolylineExts.roundPoly(part._1);
      // Orientation B flips the edge across its baseline so its bumps face the other side.
      return part._2 != PolylineOrientation.A ? rounded.mirrorHorizontal() : rounded;
    }

    /// <summary>
    /// Returns the outline of piece (a, b) as a loop without a repeated end point, or None outside
    /// the grid. With straight edges the sides run (0,0) to (0,100), then (100,100), then (100,0)
    /// and back. Each side drops its first point, which equals the previous side's last.
    /// </summary>
    Option<List<Vector2>> getPolyline(int a, int b) {

      if (a < 0 || a > columnCount - 1 || b < 0 || b > rowCount - 1) {
        return Option<List<Vector2>>.None;
      }

      // mirrorFlip, the 180 degree turn and the +100 shift cancel except for point order, so the
      // top is the stored curve at y 0 walked backwards. The piece above draws that same curve as
      // its bottom at y 100 of its own square, so the two meet exactly.
      var top =
        getPolyline(horizontalPolylines[a, b])
          .mirrorFlip()
          .rotateLeftX2()
          .Select(v2 => new Vector2(v2.x + 100, v2.y))
          .ToList()
          .ToList();
      // Right maps an edge point (x, y) to (y + 100, 100 - x), and left maps it to (y, 100 - x),
      // so the right side of one column and the left side of the next coincide.
      var right = getPolyline(verticalPolylines[a + 1, b])
        .rotateLeftX3()
        .Select(v2 => new Vector2(v2.x + 100, v2.y + 100))
        .ToList();

      var bottom = getPolyline(horizontalPolylines[a, b + 1])
        .Select(v2 => new Vector2(v2.x, v2.y + 100))
        .ToList();
      var left = getPolyline(verticalPolylines[a, b])
        .mirrorFlip().rotateLeft()
        .ToList();
          
      var bigList = new List<Vector2>();
      bigList.AddRange(left.Skip(1));
      bigList.AddRange(bottom.Skip(1));
      bigList.AddRange(right.Skip(1));
      bigList.AddRange(top.Skip(1));

      return bigList.some();
    }

    Option<Mesh> genPart(int a, int b, bool centerPart) {
      var vertsOpt = getPolyline(a, b);
        
      if (vertsOpt.isNone) {
        return Option<Mesh>.None;
      }
      var verts = vertsOpt.__unsafeGetValue;
        

      var m = new Mesh();
      // The triangulator takes verts by ref, so the UVs and vertices below are built from verts
      // after this call and match ind.
      var ind = Ferr2D_Triangulator.GetIndicesLibTess(ref verts, false, false);

      var xs = (float) a / columnCount;
      var ys = (float) b / rowCount;
      // Each UV is the piece's grid offset plus its position in the square: with 4 columns, a = 1
      // and x = 50 give 0.25 + 0.25 * 0.5 = 0.375.
      var uvers = verts.Select(v2 => new Vector2(xs + xw * v2.x / 100, ys + yw * v2.y / 100)).ToArray();
      // Centering comes after the UVs are taken, so it moves the mesh around the origin without
      // changing which part of the image it shows.
      if (centerPart) {
        verts = verts.Select(v2 => new Vector2(v2.x - HALF_PUZZLE_PART_WIDTH, v2.y - HALF_PUZZLE_PART_WIDTH)).ToList();
      }

      m.SetVertices(verts.Select(v2 => (Vector3)v2 * vertScale).ToList());
      m.triangles = ind.ToArray();
      m.uv = uvers;
        
      return m.some();
    }

    public Option<Mesh> getPart(int a, int b, bool centerPart = false) {
      return genPart(a, b, centerPart);
    }

    public Option<Mesh> getPartInset(int a, int b) {
        var polylineOption = getPolyline(a, b);
      
      
      if (polylineOption.isNone) {
        return Option<Mesh>.None;
      }
      var polyline = polylineOption.@get;
      
      // A miter limit of 2 and an arc tolerance of 0.25; the negative delta shrinks the closed
      // outline inward, in Clipper's integer units.
      var co = new ClipperOffset(2, .25);
      co.AddPath(ClipperConverter.vectorListToPath(polyline), JoinType.jtSquare, EndType.etClosedPolygon);
      var result = new List<List<IntPoint>>();
      co.Execute(ref result, -9000d);

      var m = new Mesh();
      var poly = new List<Vector2>();
      // Integer coordinates are divided by 10000, and poly is filled with the tessellated vertices
      // that the UVs are computed from.
      var ind = PuzzlePartExts.triangulate(result, poly, 10000f);
      var xs = (float) a / columnCount;
      var ys = (float) b / rowCount;
      var uvers = poly.Select(v2 => new Vector2(xs + xw * v2.x / 100, ys + yw * v2.y / 100)).ToArray();
      m.SetVertices(poly.Select(v2 => (Vector3)v2 * vertScale).ToList());
      m.triangles = ind.ToArray();
      m.uv = uvers;
      return m.some();
    }

    public Option<Mesh> getPartContour(int a, int b, Percentage contourSize) {
      var polylineOption = getPolyline(a, b);
      
      if (polylineOption.isNone) {
        return Option<Mesh>.None;
      }
      var polyline = polylineOption.@get;
      
      var co = new ClipperOffset();
      // etClosedLine offsets to both sides of the outline, giving a band with an outer and an
      // inner ring rather than a filled shape.
      co.AddPath(ClipperConverter.vectorListToPath(polyline), JoinType.jtSquare, EndType.etClosedLine);
      // For example, contourSize.value 0.1 gives 0.1 * 50 * 10000 = 50000.
      var totalDistance = contourSize.value * HALF_PUZZLE_PART_WIDTH * 10000d;
      var output = new List<List<IntPoint>>();
      co.Execute(ref output, totalDistance);

      var m = new Mesh();
      var poly = new List<Vector2>();
      var ind = PuzzlePartExts.triangulate(output, poly, 10000f);
      m.SetVertices(poly.Select(v2 => (Vector3)v2 * vertScale).ToList());
      m.triangles = ind.ToArray();
      return m.some();
    }
  }

  public static class PuzzlePartExts {
    public static IEnumerable<Vector2> rotateLeft(this IEnumerable<Vector2> polyline) =>
      polyline.Select(v2 => new Vector2(-v2.y, v2.x));

    public static IEnumerable<Vector2> rotateLeftX2(this IEnumerable<Vector2> polyline) =>
      polyline.Select(v2 => new Vector2(-v2.x, -v2.y));

    public static IEnumerable<Vector2> rotateLeftX3(this IEnumerable<Vector2> polyline) =>
      polyline.Select(v2 => new Vector2(v2.y, -v2.x));

    public static IEnumerable<Vector2> mirrorHorizontal(this IEnumerable<Vector2> polyline) =>
      polyline.Select(v2 => new Vector2(v2.x, -v2.y));

    /// <summary>
    /// Equals a 180 degree turn about (50, 0), with the order reversed so the edge is walked the
    /// other way.
    /// </summary>
    public static IEnumerable<Vector2> mirrorFlip(this IEnumerable<Vector2> polyline) =>
      polyline.Select(v2 => new Vector2(100f - v2.x, -v2.y)).Reverse();

    public static List<int> triangulate(List<List<IntPoint>> intPoints, List<Vector2> aPoints, float scale) {
      var tess = new Tess();
      foreach (var contour in intPoints) {
        var c = new ContourVertex[contour.Count];
        for (int i = 0; i < contour.Count; i++) {
          c[i] = new ContourVertex() {
            Position = new Vec3() {X = contour[i].X / scale, Y = contour[i].Y / scale, Z = 0}
          };
        }

        tess.AddContour(c, ContourOrientation.CounterClockwise);
      }

      // The even-odd rule leaves the inside of a band's inner ring unfilled; polygons of size 3
      // put three vertex indices per element.
      tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
      var triangulation = new List<int>();
      for (int i = 0; i < tess.ElementCount * 3; i++) {
        triangulation.Add(tess.Elements[i]);
      }

      // aPoints is cleared and refilled with the tessellator's vertices, which the returned
      // indices refer to.
      aPoints.Clear();
      for (int i = 0; i < tess.VertexCount; i++) {
        aPoints.Add(new Vector2(tess.Vertices[i].Position.X, tess.Vertices[i].Position.Y));
      }
      return triangulation;
    }
  }
}
