/*
 * Emits the squared change in velocity between physics steps on collisionForce. It does this on
 * every step the body touches terrain, and once more on the step after contact begins.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  
public class MotorcycleCollision2DForce : MonoBehaviour {
  bool active, previousTouching;
  public readonly Subject<float> collisionForce = new Subject<float>();
  Vector2 previousVelocity;
  Rigidbody2D body;

  // ReSharper disable once UnusedMember.Local
  internal void Start() {
    // FixedUpdate reads this body, so Start must run first.
    body = GetComponent<Rigidbody2D>();
  }

  public void FixedUpdate() {
    var velocity = body.velocity;
    var touching = body.IsTouchingLayers(unity_setting_handles.Layers.Terrain.mask);
    if (active || touching) {
      active = false;
      var sqrVelocity = (velocity - previousVelocity).sqrMagnitude;
      collisionForce.push(sqrVelocity);
    }
    // This is set after the push, so the step after a new contact emits once more even if the body
    // has already left the terrain.
    if (!previousTouching && touching) {
      active = true;
    }
    previousTouching = touching;
    previousVelocity = velocity;
  }
}
}
