/*
 * Code event that pushes a GameObject's Rigidbody2D with a random-strength force. The direction is
 * either configured or points away from this object.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject {
  public class ForceToCollidingRigidbody2D : CodeEventGameObject {
    [SerializeField] private FRange randomForceToApply;
    [SerializeField] private ForceMode2D forceMode;

    [SerializeField, AdvancedInspector.Help(AdvancedInspector.HelpType.Info,
    "If set force will be applie in direction\n" +
    "If not set, force will be applied away from this object")]
    private UnityOptionVector2 forceDirection;

    public override void onEvent(GameObject go) {
      var rigidBody2D = go.GetComponent<Rigidbody2D>();
      if (rigidBody2D) {
        var forceDir = forceDirection.isSome 
        ? forceDirection.__unsafeGetValue
        : (Vector2) (go.transform.position - transform.position);
        // Zeroing the velocity first makes the result independent of how the body was already
        // moving.
        rigidBody2D.velocity = Vector2.zero;
        rigidBody2D.AddForce(forceDir.normalized * randomForceToApply.random, forceMode);
      }
    }
  }
}
