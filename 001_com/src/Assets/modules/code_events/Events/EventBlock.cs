using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.validations;

namespace Assets.modules.code_events.Events {
  /**
   * <summary>
   * Runs a block of events.
   * </summary>
   */
  [AddComponentMenu("")]
  public class EventBlock : CodeEvent {
    /**<summary>Can't use null here.</summary>*/
    [CreateDerived, NotNull, NonEmpty]
    [SerializeField] CodeEvent[] events = com.beltelor.TLPLib.Functional.F.emptyArray<CodeEvent>();

    /**
     * <inheritdoc />
     */
    public override void onEvent() {
      // Runs each event in array order. With an empty array nothing happens.
      events.invoke();
    }
  }
}
