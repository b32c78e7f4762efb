/*
 * When a collider on the Body layer enters the trigger, gives a speed boost to each car
 * PlayScreen.carInstance yields that is a BaseCarStandard, and logs a warning for any other car
 * type.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using Assets.Code.Cars;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers {
  public class CarBoostOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
    public bool onlyOnce = true;
    /// <summary>
    /// Set only after a boost is applied, so with onlyOnce later entries are ignored. If the car is
    /// unsupported, it stays false.
    /// </summary>
    private bool triggered;

    public float speedMultiplier = 1.5f;
    public float boostDuration = 2f;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (!(enabled)) return;
      
      if ( onlyOnce && triggered ) {
        return;
      }
      if(collision.gameObject.layer == (int)unity_setting_handles.Layers.Body) {
        var e = PlayScreen.carInstance.GetEnumerator();
        while(e.MoveNext()) {
          var obs = e.Current;
          if(obs is BaseCarStandard car) {
            triggered = true;
            car.speedBoost(speedMultiplier, boostDuration);
          }
          else {
            if (Log.d.isWarn()) Log.d.warn($"Unsupported car [{obs}] in {nameof(CarBoostOnTrigger)}");
          }
        }
      }
    }
  }
}
