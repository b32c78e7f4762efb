/*
 * Pushes the collider into triggerStay on every physics step it remains inside this object's 2D
 * trigger, so subscribers get repeated events.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  internal class TriggerStay2D : MonoBehaviour, IMB_OnTriggerStay2D {
    public readonly Subject<Collider2D> triggerStay = new Subject<Collider2D>();

    public void OnTriggerStay2D(Collider2D collision) {
      triggerStay.push(collision);
    }
  }
}
