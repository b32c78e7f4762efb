using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>Makes the hills of an endless terrain, one stretch at a time.</summary>
  public abstract class HillGeneratorBase : MonoBehaviour {
    /// <summary>Replaces the path with points from x = from to x = to, spacing apart.</summary>
    public abstract void generateSegment(List<Vector2> pathVerts, float from, float to, float spacing);
  }
}
