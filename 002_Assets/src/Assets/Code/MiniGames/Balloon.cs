/*
 * A tappable balloon that pops once: the first pointer press disables its collider, completes the
 * popped future and invokes the pop events.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.MiniGames {
  public class Balloon : MonoBehaviour, IPointerDownHandler {
    [SerializeField, NotNull] new Collider2D collider;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] eventsWhenPopped;

    Balloon() {
      eventsWhenPopped = CodeEvent.empty;
      popped = Future.async(out _popped);
    }

    readonly Promise<Unit> _popped;
    [HideInInspector] public readonly Future<Unit> popped;

    public void OnPointerDown (PointerEventData eventData) {
      // Later presses stop here, because the future stays completed after the first pop.
      if (popped.isCompleted) return;

      collider.enabled = false;
      _popped.complete(F.unit);
      eventsWhenPopped.invoke();
    }
  }
}
