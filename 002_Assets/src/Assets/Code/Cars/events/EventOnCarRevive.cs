/*
 * Fires the configured onRevived code events each time its onRevive callback is called.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.events {
  public class EventOnCarRevive : MonoBehaviour, IOnCarRevive {
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onRevived;

    public void onRevive() { onRevived.invoke(); }
  }
}
