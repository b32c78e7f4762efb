/*
 * Places count random prefabs at random points inside the box that runs from corner along forward,
 * side and up. Each gets a scale between scaleFrom and scaleTo, enlarged further as f moves it
 * toward forward.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class PutRandomly3D : PutRandomlyBase {
    public Transform corner;
    public Transform forward;
    public Transform side;
    public Transform up;
    public float forwardScaleFactor;

    public Vector3 scaleFrom = Vector3.one;
    public Vector3 scaleTo = Vector3.one;

    public float flipXProbability = .5f;

    protected override bool isValid() {
      if (corner == null || forward == null || side == null || up == null) return false;
      return base.isValid();
    }

    protected override void run() {
      for (var i = 0; i < count; i++) {
        var go = instantiate();
        go.transform.parent = transform;

        var f = Random.value;
        go.transform.position =
          (forward.position - corner.position) * f +
          (side.position - corner.position) * Random.value +
          (up.position - corner.position) * Random.value +
          corner.position;
        var scale = Vector3.Lerp(scaleFrom, scaleTo, Random.value) * (1f + forwardScaleFactor * f);
        // A negative x scale mirrors the object; a flipXProbability of 0 never flips, and 0.5
        // flips about half of them.
        if (Random.value < flipXProbability) scale.x = -scale.x;
        go.transform.localScale = scale;
      }
    }
  }
}
