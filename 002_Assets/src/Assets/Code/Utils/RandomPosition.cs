/*
 * On Awake, places the object at a random local position, each axis drawn independently between
 * start and end.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class RandomPosition : MonoBehaviour {
    public Vector3 start, end;

    void Awake() {
      // Each axis uses its own Random.value in 0..1; for example, start.x 0, end.x 10 and a value
      // of 0.3 give x = 3.
      transform.localPosition = new Vector3(
        Mathf.Lerp(start.x, end.x, Random.value),
        Mathf.Lerp(start.y, end.y, Random.value),
        Mathf.Lerp(start.z, end.z, Random.value)
      );
    }
  }
}
