/*
 * Sets the assigned Behaviour's enabled flag to enable when a Body or Wheel layer collider enters
 * the trigger. When logDebugStatements is on, each entry and each state change is written to the
 * debug log.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers {
  public class DisableEnableBehaviourOnTrigger : MonoBehaviour {
    public Behaviour behaviour;
    public bool enable;
    public bool logDebugStatements;

    /// <summary>
    /// Without a target, the component destroys itself and logs at info level.
    /// </summary>
    void Start() {
      if (behaviour == null) {
        if (Log.d.isInfo()) Log.d.info("Behaviour not assigned: " + name);
        Destroy(this);
      }
    }

    void OnTriggerEnter2D(Collider2D collision) {
      if (!(enabled)) return;
      if(logDebugStatements) {
        if(Log.d.isDebug())
          Log.d.debug($"{name}: TriggerEnter2D({collision}");
      }
       
      // Unity's null check is also true once the target has been destroyed after Start, so this
      // stops writes to a dead object.
      if(behaviour == null)
        return;

      if (
        collision.gameObject.layer == (int)unity_setting_handles.Layers.Body
        || collision.gameObject.layer == (int)unity_setting_handles.Layers.Wheel
      ) {
        if(logDebugStatements) {
          if(Log.d.isDebug())
            Log.d.debug($"{name}: {behaviour} enabled = {behaviour.enabled} -> {enable}");
        }          

        behaviour.enabled = enable;
      }
    }
  }
}
