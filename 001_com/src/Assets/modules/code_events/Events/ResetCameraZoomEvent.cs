/*
 * Relays each firing to subscribers of the static onEvent_ stream, whose subject is shared by
 * every instance of this component.
 */
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ResetCameraZoomEvent : CodeEvent {
    static readonly Subject<ResetCameraZoomEvent> eventSubject = new Subject<ResetCameraZoomEvent>();

    [PublicAPI]
    public static IObservable<ResetCameraZoomEvent> onEvent_ => eventSubject;

    public override void onEvent() {
      // Subscribers receive the firing component itself.
      eventSubject.push(this);
    }
  }
}
