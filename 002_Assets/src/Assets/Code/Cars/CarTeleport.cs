/*
 * Moves a Body-layer object entering this trigger to the target position, optionally setting the
 * velocity of every Rigidbody2D under it.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Cars {
  class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {
    [SerializeField] Transform target;
    [SerializeField] UnityOptionVector2 setVelocityTo;
    
    public void OnTriggerEnter2D(Collider2D collision) {
      if (collision.gameObject.layer == unity_setting_handles.Layers.Body) {
        var rbody = collision.attachedRigidbody;
        // Colliders without an attached rigidbody are ignored.
        if (!rbody) return;
        var gameObject = rbody.gameObject;
        gameObject.transform.position = target.position;
        // Runs once when setVelocityTo holds a value and not at all otherwise, so velocities stay
        // unchanged when it is unset.
        foreach (var v in setVelocityTo.value) {
          foreach (var rb in gameObject.GetComponentsInChildren<Rigidbody2D>()) {
            rb.velocity = v;
          }
        }
      }
    }
  }
}
