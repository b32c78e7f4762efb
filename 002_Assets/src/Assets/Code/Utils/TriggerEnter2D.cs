/*
 * Republishes each collider entering this object's 2D trigger as a stream; subscribers get only
 * the read-only IObservable view.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  internal class TriggerEnter2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();

    public IObservable<Collider2D> triggerEnter { get { return _triggerEnter; } }

    void OnTriggerEnter2D(Collider2D collision) {
      _triggerEnter.push(collision);
    }
  }
}
