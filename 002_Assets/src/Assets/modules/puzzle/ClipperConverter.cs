/*
 * Converts float Vector2 point lists to Clipper IntPoint paths and back, multiplying by scale
 * going in and dividing by it coming out.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.vendor.ClipperLib;
using UnityEngine;

namespace Assets.modules.puzzle {
  public static class ClipperConverter {
    /// <summary>
    /// Keeps positions to 1/10000 of a unit, so 0.5 maps to 5000.
    /// </summary>
    public const double scale = 10000;

    public static List<IntPoint> vectorListToPath(this IEnumerable<Vector2> vec) {
      return vec.Select(p => new IntPoint(p.x * scale, p.y * scale)).ToList();
    }

    public static List<Vector2> pathToVectorList(this List<IntPoint> path) {
      return path.Select(p => new Vector2((float) (p.X/scale), (float) (p.Y/scale))).ToList();
    }
  }
}
