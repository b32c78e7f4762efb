/*
 * Code event that sets a GameObject's Rigidbody2D velocity to a fixed vector, or does nothing if
 * there is no body.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject {
  public class SetVelocityToCollidingRigidbody2D : CodeEventGameObject {
    [SerializeField] private Vector2 velocity;

    public override void onEvent(GameObject go) {
      go.GetComponentOption<Rigidbody2D>().forEach(_ => {
        _.velocity = velocity;
      });
    }
  }
}
