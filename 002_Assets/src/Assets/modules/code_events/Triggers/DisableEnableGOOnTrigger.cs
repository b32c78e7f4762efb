/*
 * When a collider on the Body or Wheel layer enters the 2D trigger, sets the target GameObject
 * active or inactive according to enable.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class DisableEnableGOOnTrigger : MonoBehaviour {
    public GameObject go;
    public bool enable;

    /// <summary>
    /// Without a target, only this component is destroyed, with an info log naming the object.
    /// </summary>
    void Start() {
      if (go == null) {
        if (Log.d.isInfo()) Log.d.info("GameObject not assigned: " + name);
        Destroy(this);
      }
    }

    void OnTriggerEnter2D(Collider2D collision) {
      if (!(enabled)) return;
      if (collision.gameObject == null) return;
      
      if (
        collision.gameObject.layer == (int)unity_setting_handles.Layers.Body
        || collision.gameObject.layer == (int)unity_setting_handles.Layers.Wheel
        ) {
        if (go != null) {
          go.SetActive(enable);
        }

      }
    }
  }
}
