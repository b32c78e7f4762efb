/*
 * Base for components that fire events when a 2D collider on a layer in layerMask arrives.
 * Subclasses pass the collider to triggerEvent from their physics callback. A match fires the
 * plain code events, then the code events given the collider's game object, then the UnityEvent.
 * When onlyOnce is set, the triggered flag limits this to the first match.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public abstract class UnityEventOnTriggerLayerBase : MonoBehaviour {
        [SerializeField] bool onlyOnce = true;
        [SerializeField] LayerMask layerMask;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEventGameObject[] codeEventCollision = Events.CodeEventGameObject.empty;

        [SerializeField, FormerlySerializedAs("onTrigger")] UnityEvent unityEvent;

        bool triggered;

        protected void triggerEvent(Collider2D collision) {
            if (!enabled) return;
            if (unityEvent == null && !Events.CodeEventExts.isSet(codeEvents)) return;
            if (onlyOnce && triggered) return;
            
            var layer = collision.gameObject.layer;
            // Layer n passes only when bit 1 << n is set in the mask; for example, layer 3 needs
            // bit 8.
            if ((1 << layer & layerMask) == 0) return;

            triggered = true;
            Events.CodeEventExts.invoke(codeEvents);
            Events.CodeEventExts.invoke(codeEventCollision, collision.gameObject);
            unityEvent?.Invoke();
        }
    }
}
