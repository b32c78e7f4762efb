/*
 * Swings the object's local Z rotation back and forth between from and to along a sine wave over
 * time.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.Code.Utils {
  public class SinusoidRotateZ : MonoBehaviour, IMB_Update {
    [SerializeField] float speed = 1;
    [SerializeField] float from, to;
    [SerializeField] Duration animationOffset;

    public void Update() {
      // Maps sine's -1..1 range to 0..1, so sin 0 gives 0.5, the midpoint angle; speed scales the
      // frequency and animationOffset shifts the phase.
      var val = (Mathf.Sin((Time.time + animationOffset.seconds) * speed) + 1) * 0.5f;
      // Replaces the whole local rotation each frame.
      transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(from, to, val));
    }
  }
}
