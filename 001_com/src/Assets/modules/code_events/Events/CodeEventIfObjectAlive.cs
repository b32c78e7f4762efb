/*
 * Code event that forwards to its child events only while objectToCheck is alive.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventIfObjectAlive : CodeEvent {
    [SerializeField, NotNull] CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField] Object objectToCheck;

    public override void onEvent() {
      // Unity's bool conversion treats an unassigned or destroyed object as false.
      if (objectToCheck) codeEvents.invoke();
    }
  }
}
