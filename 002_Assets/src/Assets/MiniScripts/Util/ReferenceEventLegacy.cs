/*
 * Holds an integer ID and an array of code events for other code to read; it has no behaviour
 * itself.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class ReferenceEventLegacy: MonoBehaviour {
    [SerializeField] public int ID;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    public CodeEvent[] codeEvent = CodeEvent.empty;
  }
}
