/*
 * Pushes the rigidbody that collides with this object, using an impulse force and an optional
 * torque, with a cooldown between pushes. A wheel hit is redirected to the car body found up its
 * hierarchy, and with onlyCar set, bodies that are not cars are ignored. A car hit also calls
 * gotForce on each PlayScreen instance, and logs a warning when there is none.
 */
using UnityEngine;
using com.beltelor.TLPLib.Logger;
using Assets.Code.Screens;

namespace Assets.modules.code_events_fkr.Triggers {
  class ForceOnCollision : MonoBehaviour {
    public bool onlyCar = true;

    public Vector2 force = new Vector2(0, 10);
    public float torque;
    public float cooldown = 1;                        // trigger at most 1 time per second
    float lastTrigger = float.MinValue;

    void OnCollisionEnter2D(Collision2D collision) {

      if (!(enabled)) return;
      if (Time.time - lastTrigger < cooldown) return;         // trigger only if x seconds have passed
      // A collider without a rigidbody cannot be pushed, so nothing happens and the cooldown is
      // not stamped.
      if (!((bool)collision.rigidbody)) return;

      var rb = collision.rigidbody;
      var go = collision.gameObject;
      var isCar = go.layer == (int)unity_setting_handles.Layers.Body;

      // For a wheel, the push goes to the Rigidbody2D of its Body-layer ancestor. If no such
      // ancestor exists, the hit is dropped.
      if (go.layer == (int)unity_setting_handles.Layers.Wheel) {
        if (!findCarBody(ref go)) return;
        rb = go.GetComponent<Rigidbody2D>();
        isCar = true;
      }
      if (!((bool)rb)) return;
      if (onlyCar && !isCar) return;

      if (isCar) {
        var e = PlayScreen.instance.GetEnumerator();
        while (e.MoveNext()) {
          var levelInit = e.Current;
          levelInit.gotForce();
        }
        if(PlayScreen.instance.isNone) {
          if(Log.d.isWarn()) Log.d.warn($"{nameof(ForceOnCollision)}#{nameof(OnCollisionEnter2D)}({collision}): play screen is empty!");
        }
      }
      lastTrigger = Time.time;             // don't trigger machines for some time

      rb.AddForce(force, ForceMode2D.Impulse);
      if (torque != 0) {
        rb.AddTorque(torque, ForceMode2D.Impulse);
      }
    }

    /// <summary>
    /// Checks go itself first, then each parent in turn. On the first Body-layer object it replaces
    /// go with that object and returns true, leaving go unchanged otherwise.
    /// </summary>
    static bool findCarBody(ref GameObject go) {
      for (
        var curGo = go;
        curGo != null;
        curGo = curGo.transform.parent != null ? curGo.transform.parent.gameObject : null
      ) {
        if (curGo.layer == (int)unity_setting_handles.Layers.Body) {
          go = curGo;
          return true;
        }
      }
      return false;
    }
  }
}
