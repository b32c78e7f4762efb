/*
 * Sets the velocity of a rigidbody entering this trigger to a fixed world-space value, at most
 * once per cooldown. With onlyCarBody, only the car body layer is affected. Body or wheel entries
 * call gotForce on each level in PlayScreen.instance, and a warning is logged when there is none.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers
{
    class VelocityOnTrigger : MonoBehaviour
    {
        public bool onlyCarBody = true;
        public Vector2 velocity = new Vector2(0, 10);
        public float cooldown = 1f;
        /// <summary>
        /// Starting at -MaxValue lets the first entry pass the cooldown.
        /// </summary>
        float lastTrigger = -float.MaxValue;

        void OnTriggerEnter2D(Collider2D collision) {
            // if not enabled, dont do anything
            if (!enabled) return;
            // if last trigger is too small, dont do anything
            if (Time.time - lastTrigger < cooldown) return;
            // check type of body
            var body = collision.gameObject.layer == unity_setting_handles.Layers.Body;
            // With onlyCarBody false, any layer gets the velocity, but only body or wheel entries
            // notify levels.
            if (!onlyCarBody || body) {
                if (body || collision.gameObject.layer == unity_setting_handles.Layers.Wheel) {
                    foreach (var lvl in PlayScreen.instance) {
                        lvl.gotForce();
                    }
                    if (PlayScreen.instance.isNone) {
                        Log.d.warn($"{nameof(VelocityOnTrigger)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                    }
                }
                lastTrigger = Time.time;
                // Replaces the current velocity outright instead of adding to it, so a body moving
                // at (8, -3) ends at exactly (0, 10) by default.
                collision.attachedRigidbody.velocity = velocity;
            }
        }
    }
}
