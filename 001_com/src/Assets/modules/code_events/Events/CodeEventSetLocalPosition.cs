/*
 * Code event that places target at a fixed position relative to its parent.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventSetLocalPosition : CodeEvent {
    [SerializeField] Transform target;
    [SerializeField] Vector3 localPosition;

    public override void onEvent() {
      target.localPosition = localPosition;
    }
  }
}
