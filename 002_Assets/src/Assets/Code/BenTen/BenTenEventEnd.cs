/*
 * Marks where an event ends. It holds the events to run at that point and a respawn delay. It also
 * has a triggered flag that setTriggered turns on and nothing here turns off.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
  public class BenTenEventEnd : MonoBehaviour {
    [NotNull] [SerializeField] [AdvancedInspector.CreateDerived]
    private CodeEvent[] _onEventEnd;
    [SerializeField] private Duration _respawnDelay;

    public bool triggered { get; private set; }

    public void setTriggered() {
      triggered = true;
    }

    public CodeEvent[] onEventEnd => _onEventEnd;
    public Duration respawnDelay => _respawnDelay;
  }
}
