/*
 * Offers a public parameterless runEvents method, which a UnityEvent can target, to invoke the
 * serialized code event array.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventRunnable : MonoBehaviour {
    [SerializeField, NotNull, CreateDerived] CodeEvent[] codeEvents = CodeEvent.empty;

    public void runEvents() => codeEvents.invoke();
  }
}
