using System;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Transformers {
  /// <summary>Events a target fires once, the first time its health falls to the given value or below.</summary>
  [Serializable]
  public class HealthEvent {
    [SerializeField] float _health;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] _events = CodeEvent.empty;

    bool invoked;

    public void tryInvoke(float currentHealth) {
      if (invoked || currentHealth > _health) return;
      invoked = true;
      _events.invoke();
    }
  }
}
