/*
 * Drives a car without player input. Start initialises the car and listens for its finish trigger.
 * Every physics step then accelerates forward while go is true, or applies no drive otherwise.
 */
using Assets.Code.Cars;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {
  public class CarAutoPlay : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
    [FormerlySerializedAs("boat")]
    [NotNull]
    public BaseCar car;
    public bool go;
    readonly IRxRef<bool> _finished = RxRef.a(false);
    public IRxVal<bool> finished => _finished;

    public void Start() {
      start();
    }

    protected virtual void start() {
      car.init(false);
      car
        .finishTrigger
        .subscribe(
          gameObject, _ => {
            // finished only ever changes to true; nothing here resets it.
            _finished.value = true;
          }
        );
    }

    public void FixedUpdate() {
      car.updatePhysics(go ? BaseCar.DriveMode.AccelerateForward : BaseCar.DriveMode.Nothing, 0f);
    }

    [UsedImplicitly]
    public void setGo(bool go) {
      this.go = go;
    }
  }
}
