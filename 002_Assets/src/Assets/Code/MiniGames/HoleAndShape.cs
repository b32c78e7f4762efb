/*
 * Pairs a shape with its hole for serialization and checks whether a position lies close to that
 * hole.
 */
using System;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [Serializable]
  public sealed class HoleAndShape {
    [SerializeField] Shape _shape;
    [SerializeField] Hole _hole;

    public HoleAndShape() {}
    public HoleAndShape(Shape shape, Hole hole) { _shape = shape; _hole = hole; }

    public Shape shape => _shape;
    public Hole hole => _hole;

    /// <summary>
    /// The comparison is strict, so a distance exactly equal to the tolerance is not near.
    /// </summary>
    public bool isNear(Vector3 currentPosition, float tolerance) =>
      Math.Abs((currentPosition - hole.transform.position).magnitude) < tolerance;
  }
}
