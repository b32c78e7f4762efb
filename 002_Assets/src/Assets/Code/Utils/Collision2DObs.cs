/*
 * Republishes 2D collision callbacks as observables: enter events feed both streams, and stay
 * events feed only collisionEnterStay.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  class Collision2DObs : MonoBehaviour {
    /// <summary>
    /// Subjects are created on first access, and the ?. checks drop any callback that comes before
    /// that.
    /// </summary>
    public IObservable<Collision2D> collisionEnterStay => _collisionEnterStay ?? (_collisionEnterStay = new Subject<Collision2D>());
    Subject<Collision2D> _collisionEnterStay;
    public IObservable<Collision2D> collisionEnter => _collisionEnter ?? (_collisionEnter = new Subject<Collision2D>());
    Subject<Collision2D> _collisionEnter;

    void OnCollisionEnter2D(Collision2D collision) {
      _collisionEnter?.push(collision);
      _collisionEnterStay?.push(collision);
    }

    void OnCollisionStay2D(Collision2D collision) {
      _collisionEnterStay?.push(collision);
    }
  }
}
