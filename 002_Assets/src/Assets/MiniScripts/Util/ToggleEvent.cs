/*
 * Alternates between two event lists: successive DoToggleEvent calls invoke first, then second,
 * then first again.
 */
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class ToggleEvent: MonoBehaviour {
    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] first = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] second = CodeEvent.empty;

    bool toggled;

    public void DoToggleEvent() {
      (Toggle() ? first : second).invoke();
    }

    /// <summary>
    /// Flips the flag and returns its new value; toggled starts false, so the first call returns
    /// true.
    /// </summary>
    bool Toggle() => toggled = !toggled;
  }
}
