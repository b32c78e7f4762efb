/*
 * Abstract code event that runs the subclass's changeBody, which can use the serialized body type.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public abstract class CodeEventBodyTypeBase : CodeEvent {
    [SerializeField] protected RigidbodyType2D type;

    protected abstract void changeBody();

    public override void onEvent() {
      changeBody();
    }
  }
}
