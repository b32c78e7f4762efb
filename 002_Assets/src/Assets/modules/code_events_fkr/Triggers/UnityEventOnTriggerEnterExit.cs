/*
 * Fires enter events when the first body-layer collider enters and exit events when the last one
 * leaves. It tracks this by counting body-layer colliders inside the trigger. Each event side has
 * code events, collision code events given the entering or leaving object, and a UnityEvent. With
 * onlyOnce, each side stops counting after its first body-layer callback, whether or not that
 * callback fired events.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using AdvancedInspector;

namespace Assets.modules.code_events_fkr.Triggers
{
    [Help(HelpType.Info, HelpPosition.Before, "onExit might not fire sometimes. Use UnityEventOnTriggerEnterExitPrecise if you want to ensure that onExit fires all the time.")]
    public class UnityEventOnTriggerEnterExit : MonoBehaviour, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D
    {
        [SerializeField, FormerlySerializedAs("onEnter")] UnityEvent onEnterUnityEvent;
        [SerializeField, FormerlySerializedAs("onExit")] UnityEvent onExitUnityEvent;

        [SerializeField] bool onlyOnce = true;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onEnterCodeEvent = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onExitCodeEvent = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEventGameObject[] onEnterCodeEventCollision = CodeEventGameObject.empty;
        [SerializeField, NotNull, CreateDerived] CodeEventGameObject[] onExitCodeEventCollision = CodeEventGameObject.empty;

        /// <summary>
        /// Number of body-layer colliders inside. Enter events fire on the step 0 to 1, and exit
        /// events on the step 1 to 0.
        /// </summary>
        int collidersInside = 0;
        bool triggeredEnter = false;
        bool triggeredExit = false;

        public void OnTriggerEnter2D(Collider2D collision) {
            if (!enabled) return;
            // Events fire only when set on the matching side; the counter always moves.
            bool hasEnterEvents = onEnterUnityEvent != null || onEnterCodeEvent.isSet();
            // Once triggeredEnter is set under onlyOnce, later enters are ignored and not counted.
            // If two bodies enter, the count stays 1, so the first exit brings it to 0 and fires
            // the exit events.
            if (onlyOnce && triggeredEnter) return;
            if (collision.gameObject.layer == unity_setting_handles.Layers.Body) {
                ++collidersInside;
                triggeredEnter = true;
                // With two body colliders entering in turn, only the first entry, 0 to 1, fires;
                // the second, 1 to 2, does not.
                if (collidersInside == 1 && hasEnterEvents) {
                    onEnterCodeEvent.invoke();
                    onEnterCodeEventCollision.invoke(collision.gameObject);
                    onEnterUnityEvent?.Invoke();
                }
            }
        }

        public void OnTriggerExit2D(Collider2D collision) {
            if (!enabled) return;
            bool hasExitEvents = onExitUnityEvent != null || onExitCodeEvent.isSet();
            // Under onlyOnce, only the first body-layer exit is processed.
            if (onlyOnce && triggeredExit) return;
            if (collision.gameObject.layer == unity_setting_handles.Layers.Body) {
                // Leaving in turn moves 2 to 1 silently, then 1 to 0, which fires the exit events
                // if any are set.
                --collidersInside;
                triggeredExit = true;
                if (collidersInside == 0 && hasExitEvents) {
                    onExitCodeEvent.invoke();
                    onExitCodeEventCollision.invoke(collision.gameObject);
                    onExitUnityEvent?.Invoke();
                }
            }
        }
    }
}
