/*
 * Sets one Unity Behaviour's enabled flag to a fixed inspector value when the event fires.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class EnableDisableBehaviour : CodeEvent {
    public Behaviour Behaviour;
    public bool Enabled;

    public override void onEvent() {
      Behaviour.enabled = Enabled;
    }
  }
}
