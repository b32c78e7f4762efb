/*
 * Completes a future when its game object is destroyed; the future and its promise are made on the
 * first read of onEvent.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.Forwarders {
  /// <summary>Tells when its game object is destroyed: onEvent completes then.</summary>
  public class OnDestroyForwarder : MonoBehaviour, IMB_OnDestroy {
    Promise<Unit> promise;
    Future<Unit> _onEvent;

    public Future<Unit> onEvent {
      get {
        if (promise == null) _onEvent = Future<Unit>.async(out promise);
        return _onEvent;
      }
    }

    public void OnDestroy() {
      // Reading onEvent makes the promise if none exists yet, so it is not null here.
      var _ = onEvent;
      promise.tryComplete(F.unit);
    }
  }
}
