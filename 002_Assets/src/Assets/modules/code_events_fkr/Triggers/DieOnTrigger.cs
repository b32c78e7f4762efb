/*
 * Marks every car yielded by PlayScreen.carInstance as lost when a collider on the Body layer
 * enters the trigger. Colliders on other layers, Wheel included, are ignored.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers {
  public class DieOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
    public void OnTriggerEnter2D(Collider2D collision) {
      if (!(enabled)) return;
      
      if (collision.gameObject.layer == (int)unity_setting_handles.Layers.Body) {
        var e = PlayScreen.carInstance.GetEnumerator();
        while (e.MoveNext()) {
          var obs = e.Current;
          obs.lost = true;
        }
      }
    }
  }
}
