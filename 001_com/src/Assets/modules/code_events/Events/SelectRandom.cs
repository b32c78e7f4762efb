/*
 * Fires one of its configured events, picked at random with the serialized RNG option.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class SelectRandom : CodeEvent {
    [SerializeField, CreateDerived, NonEmpty, NotNull]
    CodeEvent[] events = com.beltelor.TLPLib.Functional.F.emptyArray<CodeEvent>();

    [SerializeField] RngOption random;

    public override void onEvent() {
      // Indices run from 0 to Length - 1, for example 0–2 for three events; the advanced generator
      // is stored back into __rng so later picks continue the sequence.
      events[random.rng.nextIntInRange(new com.beltelor.TLPLib.Data.Range(0, events.Length - 1), out random.__rng)].onEvent();
    }
  }
}
