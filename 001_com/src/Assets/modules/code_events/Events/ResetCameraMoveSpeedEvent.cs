/*
 * Broadcasts every firing through one static subject shared by all instances, so listeners
 * subscribe once via onEvent_ without holding a specific component.
 */
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ResetCameraMoveSpeedEvent : CodeEvent {
    static readonly Subject<ResetCameraMoveSpeedEvent> eventSubject = new Subject<ResetCameraMoveSpeedEvent>();

    [PublicAPI]
    public static IObservable<ResetCameraMoveSpeedEvent> onEvent_ => eventSubject;

    public override void onEvent() {
      // The pushed value is the component that fired.
      eventSubject.push(this);
    }
  }
}
