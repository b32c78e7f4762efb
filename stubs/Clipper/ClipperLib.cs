// Stand-in for the Clipper polygon library (ClipperLib, vendored under TLPLib): the offsetting
// its callers use, handed on to the Clipper2 package.
using System.Collections.Generic;
using Clipper2Lib;

namespace com.beltelor.TLPLib.vendor.ClipperLib {
  public struct IntPoint {
    public long X;
    public long Y;

    public IntPoint(long x, long y) { X = x; Y = y; }
    // Fractions are cut off, as the integer grid takes them.
    public IntPoint(double x, double y) { X = (long) x; Y = (long) y; }
  }

  public enum JoinType { jtSquare }
  public enum EndType { etClosedPolygon, etClosedLine }

  public class ClipperOffset {
    readonly Clipper2Lib.ClipperOffset offset;

    public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25) {
      offset = new Clipper2Lib.ClipperOffset(miterLimit, arcTolerance);
    }

    public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType) {
      var p = new Path64(path.Count);
      foreach (var pt in path) p.Add(new Point64(pt.X, pt.Y));
      offset.AddPath(p, join(joinType), end(endType));
    }

    public void Execute(ref List<List<IntPoint>> solution, double delta) {
      solution.Clear();
      var result = new Paths64();
      offset.Execute(delta, result);
      foreach (var p in result) {
        var path = new List<IntPoint>(p.Count);
        foreach (var pt in p) path.Add(new IntPoint(pt.X, pt.Y));
        solution.Add(path);
      }
    }

    static Clipper2Lib.JoinType join(JoinType t) => Clipper2Lib.JoinType.Square;

    static Clipper2Lib.EndType end(EndType t) {
      return t == EndType.etClosedLine ? Clipper2Lib.EndType.Joined : Clipper2Lib.EndType.Polygon;
    }
  }
}
