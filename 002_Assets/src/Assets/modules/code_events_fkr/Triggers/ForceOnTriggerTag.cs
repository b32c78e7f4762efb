/*
 * Pushes the rigidbody of a collider carrying the chosen tag with a world-space impulse and
 * optional torque, at most once per cooldown. The tag decides the push, while the layer decides
 * notification: only car body or wheel entries call gotForce on each level, and a warning is
 * logged when there is none.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using AdvancedInspector;

namespace Assets.modules.code_events_fkr.Triggers
{
    public class ForceOnTriggerTag : MonoBehaviour
    {
        /// <summary>
        /// Tag name compared against the entering collider via CompareTag.
        /// </summary>
        [TextField(TextFieldType.Tag)]
        public string tag;

        public Vector2 force = new Vector2(0, 10);
        public float torque;
        public float cooldown = 1f;
        float lastTrigger = -float.MaxValue;

        void OnTriggerEnter2D(Collider2D collision) {
            // if not enabled, dont do anything
            if (!enabled) return;
            // if last trigger is too small, dont do anything
            if (Time.time - lastTrigger < cooldown) return;
            // check tag
            var layer = collision.gameObject.layer;
            // Everything below runs only for a tag match; other colliders do not touch the
            // cooldown.
            if (collision.CompareTag(tag)) {
                if (layer == unity_setting_handles.Layers.Body || layer == unity_setting_handles.Layers.Wheel) {
                    foreach (var lvl in PlayScreen.instance) {
                        lvl.gotForce();
                    }
                    if (PlayScreen.instance.isNone) {
                        Log.d.warn($"{nameof(ForceOnTriggerTag)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                    }
                }

                // The cooldown starts only when a tagged collider is pushed.
                lastTrigger = Time.time;
                collision.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
                if (torque != 0f) {
                    collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
                }
            }
        }
    }
}
