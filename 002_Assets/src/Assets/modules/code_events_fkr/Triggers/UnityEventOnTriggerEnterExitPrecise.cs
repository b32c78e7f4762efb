/*
 * Tracks whether a matching collider is in the trigger using OnTriggerStay2D instead of enter and
 * exit callbacks. Each stay callback only sets a flag. FixedUpdate compares that flag with the
 * last known state, fires enter or exit code events on a change, and clears the flag. Any
 * FixedUpdate that finds no stay since the last one therefore counts as empty.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using Assets.modules.code_events.Events;
using AdvancedInspector;

namespace Assets.modules.code_events_fkr.Triggers
{
    public class UnityEventOnTriggerEnterExitPrecise : MonoBehaviour, IMB_OnTriggerStay2D, IMB_FixedUpdate
    {
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onEnterCodeEvent = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onExitCodeEvent = CodeEvent.empty;

        [SerializeField] UnityOptionLayerMask layerMask;
        [SerializeField] UnityOptionTag tag;

        /// <summary>
        /// Set by any matching stay since the last FixedUpdate.
        /// </summary>
        bool triggeredStay = false;
        bool isInside = false;

        public void OnTriggerStay2D(Collider2D collision)
        {
            bool shouldItCollide()
            {
                int obj_layer = collision.gameObject.layer;

                // An unset option yields false here, so only the set one matters in the OR branch
                // below.
                var requiredTag = tag.value.valueOut(out var t) && collision.CompareTag(t.value);
                var requiredLayer = layerMask.value.valueOut(out var l) && (1 << obj_layer & l) != 0;

                // Both tag and mask set require both to match; neither set falls back to the body
                // layer; one set needs only that one.
                if (tag.isSome && layerMask.isSome)
                    return requiredLayer && requiredTag;
                else if (tag.isNone && layerMask.isNone)
                    return obj_layer == unity_setting_handles.Layers.Body;
                else
                    return requiredLayer || requiredTag;
            }

            if (shouldItCollide())
            {
                triggeredStay = true;
            }
        }

        public void FixedUpdate()
        {
            // Fires only on a change: false to true gives enter, true to false gives exit.
            if (triggeredStay != isInside)
            {
                isInside = triggeredStay;
                if (isInside)
                    onEnterCodeEvent.invoke();
                else
                    onExitCodeEvent.invoke();
            }
            // Cleared every step, so a missing stay callback reads as exit at the next
            // FixedUpdate.
            triggeredStay = false;
        }
    }
}
