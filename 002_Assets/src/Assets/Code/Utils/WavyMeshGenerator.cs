using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// A wavy ground surface: width along x, depth along z, and its height along y rising and
  /// falling in waves. Points on it are given as fractions of its width and depth.
  /// </summary>
  public class WavyMeshGenerator : MonoBehaviour {
    [SerializeField] float width = 100, depth = 10;
    [SerializeField] float waveHeight = 1, waveLength = 20;

    /// <summary>The world point of the surface at these fractions (0 to 1) of its width and depth.</summary>
    public Vector3 normalizedToGlobal(float horizontal, float forward) {
      var x = horizontal * width;
      var z = forward * depth;
      var y = Mathf.Sin(x / waveLength * 2 * Mathf.PI) * waveHeight;
      return transform.TransformPoint(new Vector3(x, y, z));
    }
  }
}
