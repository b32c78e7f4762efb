/*
 * Spawns a copy of a prefab beside this object when it awakes, under the same parent and with its
 * local transform.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  public class InstantiateOnAwake : MonoBehaviour {
    public GameObject toInstantiate;

    void Awake() {
      var newGo = Instantiate(toInstantiate);
      // Setting parent keeps the world position, so the local values are copied after it to match
      // this object.
      newGo.transform.parent = transform.parent;
      newGo.transform.localPosition = transform.localPosition;
      newGo.transform.localRotation = transform.localRotation;
      newGo.transform.localScale = transform.localScale;
    }
  }
}
