/*
 * Moves this object at a constant per-second speed in either Update or FixedUpdate.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class MoveAnimation : MonoBehaviour {
    [SerializeField] Vector3 movement = Vector3.right;
    [SerializeField] UpdateOn updateOn;
    
    public enum UpdateOn {
      UPDATE,
      FIXED_UPDATE,
    }

    public void Update() {
      if (updateOn != UpdateOn.UPDATE) return;
      // Translate uses local space by default, so movement follows this object's rotation.
      transform.Translate(movement * Time.deltaTime);
    }
    
    public void FixedUpdate() {
      if (updateOn != UpdateOn.FIXED_UPDATE) return;
      transform.Translate(movement * Time.fixedDeltaTime);
    }
  }
}
