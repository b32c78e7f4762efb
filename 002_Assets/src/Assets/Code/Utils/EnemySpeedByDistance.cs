/*
 * Switches this enemy car's speed settings by how far it is ahead of or behind the player car.
 * Awake seeds a reactive reference with the first config and subscribes, so each new value applies
 * its parameters to the car and fires its event. FixedUpdate then picks the config whose distance
 * range holds the current gap.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Car))]
  public class EnemySpeedByDistance : MonoBehaviour, IMB_Awake, IMB_FixedUpdate {
    [SerializeField] SpeedConfigElement[] configs;
    
    Car car;
    IRxRef<SpeedConfigElement> currentElement;

    #region Unity lifecycle
    public void Awake() {
      // With no configs nothing could be applied, so the component removes itself.
      if (configs.isEmpty()) {
        if (Log.d.isWarn())
          Log.d.warn($"{nameof(EnemySpeedByDistance)} for game object '{name}' has 0 configurations, destroying self!");
        Destroy(this);
        return;
      }

      car = GetComponent<Car>();
      currentElement = RxRef.a(configs[0]);
      currentElement.subscribe(
        gameObject,
        sce => {
          sce.parameters.apply(car);
          sce.onActivate.Invoke();
        }
      );
    }

    public void FixedUpdate() {
      foreach (var carInst in PlayScreen.carInstance) {
        var carPosX = carInst.body.transform.position.x;
        // Positive when this car is ahead of the player; the x-axis is taken as the track
        // direction.
        float botX = car.body.position.x - carPosX;
        foreach (var config in configs) {
          // Ranges are half open and the first match wins, so a gap of exactly 10 falls to a range
          // starting at 10, not one ending there. A gap outside every range keeps the current
          // config.
          if (botX >= config.minDist && botX < config.maxDist) {
            currentElement.value = config;
            break;
          }
        }
      }
    }
    #endregion

    [Serializable]
    class SpeedConfigElement {
      public float minDist;
      public float maxDist;
      public CarSpeedParameters parameters;
      public UnityEvent onActivate;
    }
  }
}
