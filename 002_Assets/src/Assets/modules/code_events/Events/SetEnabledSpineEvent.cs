/*
 * When its event fires, passes the inspector's isEnabled flag to setSpineEventEnabled on the
 * referenced SpineEventInvoke component.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class SetEnabledSpineEvent : CodeEvent {
    [SerializeField, NotNull] private SpineEventInvoke spineEventInvoke;
    [SerializeField] private bool isEnabled;
    public override void onEvent() {
      spineEventInvoke.setSpineEventEnabled(isEnabled);
    }
  }
}
