using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code {
  /// <summary>Measures how far a car has come along a path of points.</summary>
  public static class CarPathProgressManager {
    /// <summary>
    /// A path that progress can be measured on: at least two points, and no point equal to the one
    /// before it (a zero-length segment has no direction).
    /// </summary>
    public sealed class ValidatedInput {
      public readonly ImmutableArray<Vector2> points;

      ValidatedInput(ImmutableArray<Vector2> points) { this.points = points; }

      public static Either<string, ValidatedInput> create(ImmutableArray<Vector2> points) {
        if (points.Length < 2)
          return F.left<string, ValidatedInput>($"A path needs at least 2 points, it has {points.Length}");
        for (var idx = 1; idx < points.Length; idx++) {
          if (points[idx] == points[idx - 1])
            return F.left<string, ValidatedInput>($"Points {idx - 1} and {idx} are the same: {points[idx]}");
        }
        return F.right<string, ValidatedInput>(new ValidatedInput(points));
      }
    }
  }
}
