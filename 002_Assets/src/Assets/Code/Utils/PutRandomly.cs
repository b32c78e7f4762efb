/*
 * Scatters count random prefab instances across the parallelogram that runs from corner toward
 * forward and side, with a random scale and a random horizontal flip. An optional fixed seed makes
 * placement repeatable, and the caller's random stream is saved and restored.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class PutRandomly : MonoBehaviour {
    public bool useFixedSeed;
    public int fixedSeed;
    public GameObject[] prefabs;

    public Transform corner;
    public Transform forward;
    public Transform side;
    public int count;
    public float forwardScaleFactor;

    public Vector3 scaleFrom = Vector3.one;
    public Vector3 scaleTo = Vector3.one;

    internal void Start() {
      if (prefabs == null || prefabs.Length == 0) return;
      if (corner == null || forward == null || side == null) return;
      run();
   }

    void run() {
      var state = Random.state;
      if (useFixedSeed) Random.InitState(fixedSeed);

      for (var i = 0; i < count; i++) {
        var prefab = prefabs[Random.Range(0, prefabs.Length)];

        // Instantiate runs on the saved outer state, so any Random draws made while spawning do
        // not shift the seeded placement sequence.
        var prevState = Random.state;
        Random.state = state;
        var go = Instantiate(prefab);
        state = Random.state;
        Random.state = prevState;
        
        go.transform.parent = transform;

        var f = Random.value;
        go.transform.position =
          (forward.position - corner.position) * f +
          (side.position - corner.position) * Random.value +
          corner.position;
        // f is reused for scale, so objects nearer forward grow: with forwardScaleFactor 0.5 and f
        // = 1 the scale is multiplied by 1.5.
        var scale = Vector3.Lerp(scaleFrom, scaleTo, Random.value) * (1f + forwardScaleFactor * f);
        if (Random.value < 0.5f) scale.x = -scale.x;
        go.transform.localScale = scale;
      }

      Random.state = state;
    }
  }
}
