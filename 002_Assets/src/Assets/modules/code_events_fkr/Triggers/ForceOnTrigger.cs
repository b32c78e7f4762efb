/*
 * Pushes a rigidbody that enters this trigger with a world-space or rotated impulse and optional
 * torque, at most once per cooldown. If the entering layer is the car body or a wheel, every level
 * in PlayScreen.instance is told via gotForce, and a warning is logged when there is none. With
 * onlyCarBody set, only the body layer is pushed.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers {
  class ForceOnTrigger: MonoBehaviour {

    /// <summary>
    /// WORLD uses force unchanged, TRIGGER rotates it by this trigger's transform, and OBJECT
    /// rotates it by the entering object's transform.
    /// </summary>
    public enum ForceMode {
      WORLD,
      TRIGGER,
      OBJECT
    }

    public ForceMode forceDirection;
    public bool onlyCarBody = true;

    public Vector2 force = new Vector2(0, 10);
    public float torque;
    public float cooldown = 1f;
    /// <summary>
    /// Starting at -MaxValue lets the first entry pass the cooldown test.
    /// </summary>
    float lastTrigger = -float.MaxValue;

    void OnTriggerEnter2D(Collider2D collision) {
      // if not enabled, dont do anything
      if (!enabled) return;
      // if last trigger is too small, dont do anything
      if (Time.time - lastTrigger < cooldown) return;
      // check type of body
      var body = collision.gameObject.layer == unity_setting_handles.Layers.Body;
      // With onlyCarBody false, any layer is pushed, but only body or wheel entries notify levels.
      if (!onlyCarBody || body) {
        if (body || collision.gameObject.layer == unity_setting_handles.Layers.Wheel) {
          foreach (var lvl in PlayScreen.instance) {
            lvl.gotForce();
          }
          if (PlayScreen.instance.isNone) {
            Log.d.warn($"{nameof(ForceOnTrigger)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
          }
        }
        // The cooldown starts before the rigidbody check, so a collider without one still uses up
        // the cooldown.
        lastTrigger = Time.time;
        if (!collision.attachedRigidbody) return;
        var f = force;
        if (forceDirection == ForceMode.TRIGGER) {
          // TransformDirection turns the force by the transform's rotation without scaling it.
          f = transform.TransformDirection(f);
        } else if (forceDirection == ForceMode.OBJECT) {
          f = collision.gameObject.transform.TransformDirection(f);
        }
        collision.attachedRigidbody.AddForce(f, ForceMode2D.Impulse);
        if (torque != 0f) {
          collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
        }
      }
    }
  }
}
