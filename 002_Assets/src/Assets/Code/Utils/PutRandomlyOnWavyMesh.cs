/*
 * Scatters prefabs over a WavyMeshGenerator surface in normalized coordinates bounded by limits,
 * either singly or in clusters. Each one is tilted toward the local slope and scaled by how far
 * forward it sits.
 */
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(WavyMeshGenerator))]
  [ExecuteInEditMode]
  public class PutRandomlyOnWavyMesh : PutRandomlyBase {
    public float forwardScaleFactor;
    public int rotateBySlope;
    public bool useStacks;
    public Range stackSize;
    public float stackWidth;
    public float stackLength;

    public Vector3 scaleFrom = Vector3.one;
    public Vector3 scaleTo = Vector3.one;

    public Rect limits = new Rect(0, 0, 1, 1);

    public bool flipXRandomly = true;

    WavyMeshGenerator mesh;

    protected override void onEnable() {
      mesh = GetComponent<WavyMeshGenerator>();
    }

    protected override void run() {
      for (var i = 0; i < count; i++) {
        // hor and forward are normalized mesh coordinates drawn inside limits; the default rect
        // covers the full 0..1 range on both axes.
        var hor = Mathf.Lerp(limits.xMin, limits.xMax, Random.value);
        var forward = Mathf.Lerp(limits.yMin, limits.yMax, Random.value);
        if (!useStacks)
          putElement(hor, forward);
        else {
          // In stack mode each draw becomes a cluster of stackSize.random elements spread in an
          // ellipse with radii stackWidth and stackLength.
          var n = stackSize.random;
          for (var k = 0; k < n; k++) {
            var v = Random.insideUnitCircle;
            putElement(hor + v.x * stackWidth, forward + v.y * stackLength);
          }
        }
      }
    }

    void putElement(float horizontalValue, float forwardValue) {
      var pos = mesh.normalizedToGlobal(horizontalValue, forwardValue);
      // Sampling a point a tiny step further along the horizontal gives the local surface
      // direction used for the slope rotation.
      var posAhead = horizontalValue + 1e-6f;
      var posAheadNormalized = mesh.normalizedToGlobal(posAhead, forwardValue);

      var go = instantiate();
      go.transform.parent = transform;
      go.transform.position = pos;
      // rotateBySlope is the Slerp weight: 0 keeps the prefab's rotation, and 1 aligns its right
      // axis with the slope.
      go.transform.rotation = Quaternion.Slerp(
        go.transform.rotation, Quaternion.FromToRotation(Vector3.right, posAheadNormalized - pos), rotateBySlope);
      var scale = Vector3.Lerp(scaleFrom, scaleTo, Random.value) * (1f + forwardScaleFactor * forwardValue);
      if (flipXRandomly && Random.value < 0.5f) scale.x = -scale.x;
      go.transform.localScale = scale;
    }
  }
}
