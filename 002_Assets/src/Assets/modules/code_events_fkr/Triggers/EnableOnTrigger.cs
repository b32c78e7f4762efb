/*
 * When a Body or Wheel layer collider enters the trigger, enables every MonoBehaviour on the
 * GameObject that holds the assigned behaviour, at most once per cooldown seconds.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers {
  public class EnableOnTrigger : MonoBehaviour {
    public MonoBehaviour behaviour;
    public float cooldown = 1;                        // trigger at most 1 time per second
    /// <summary>
    /// Starting at float.MinValue makes the elapsed time huge, so the first qualifying entry always
    /// passes the cooldown check.
    /// </summary>
    float lastTrigger = float.MinValue;

    void Start() {
      if (behaviour == null) {
        if (Log.d.isInfo()) Log.d.info("Behaviour not assigned: " + name);
        Destroy(this);
      }
    }

    void OnTriggerEnter2D(Collider2D collision) {
      if (!(enabled)) return;
      if (Time.time - lastTrigger < cooldown) return;         // trigger only if x seconds have passed

      if (
        collision.gameObject.layer == (int)unity_setting_handles.Layers.Body
        || collision.gameObject.layer == (int)unity_setting_handles.Layers.Wheel
      ) {
        // The time is stamped only on a matching layer, so other colliders do not start the
        // cooldown.
        lastTrigger = Time.time;

        foreach (var b in behaviour.GetComponents<MonoBehaviour>()) {
          b.enabled = true;
        }
      }
    }
  }
}
