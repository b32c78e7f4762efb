/*
 * Every frame rotates parent about Z so its X axis points away from target. Atan2 of parent minus
 * target gives the angle, so a target directly to the left gives 0°.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Code.Blocks {
  public class FinishLineIndicator : MonoBehaviour, IMB_Update {
    [SerializeField] Transform parent;
    [SerializeField] Transform target;

    public void Update() {
      lookAt(target.position);
    }

    void lookAt(Vector3 pos) {
      Vector3 diff = parent.position - pos;
      float rotation_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
      parent.rotation = Quaternion.Euler(0.0f, 0.0f, rotation_z);
    }

  }
}
