/*
 * Pushes the rigidbody of any collider from a masked layer with a fixed world-space impulse and
 * optional torque, at most once per cooldown. If the layer is the car body or a wheel, every level
 * in PlayScreen.instance is notified via gotForce, and a warning is logged when there is none.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen.Init;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events_fkr.Triggers
{
    public class ForceOnTriggerLayer : MonoBehaviour
    {
        public LayerMask layerMask;

        public Vector2 force = new Vector2(0, 10);
        public float torque;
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
            // check layer
            var cLayer = collision.gameObject.layer;
            // Bit test on the layer: layer 9 matches only if bit 9, value 512, is in layerMask.
            if ((1 << cLayer & layerMask) != 0) {
                // Notification depends on the layer alone; other masked layers are pushed
                // silently.
                if (cLayer == unity_setting_handles.Layers.Body || cLayer == unity_setting_handles.Layers.Wheel) {
                    foreach (var lvl in PlayScreen.instance) {
                        lvl.gotForce();
                    }
                    if (PlayScreen.instance.isNone) {
                        Log.d.warn($"{nameof(ForceOnTriggerLayer)}#{nameof(OnTriggerEnter2D)}({collision}): play screen is empty!");
                    }
                }

                lastTrigger = Time.time;
                // force is applied in world space, unrotated.
                collision.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
                if (torque != 0f) {
                    collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
                }
            }
        }
    }
}
