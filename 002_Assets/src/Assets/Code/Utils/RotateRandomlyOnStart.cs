/*
 * On Start, turns the object about its local Z axis by a random angle between from and to.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  public class RotateRandomlyOnStart : MonoBehaviour, IMB_Start {
    [SerializeField] bool resetRotation = true;

    [SerializeField] float from, to;
    public void Start() {
      // Without this reset, the random angle adds to whatever rotation the object already had.
      if (resetRotation) { transform.localRotation = Quaternion.identity; }
      transform.Rotate(0, 0, Random.Range(from, to), Space.Self);
    }
  }
}
