/*
 * Reacts to a 2D collision with an object whose layer is in layerMask. It fires the plain code
 * events, then the code events that take the colliding game object, then the UnityEvent. When
 * onlyOnce is set, the triggered flag blocks every later collision.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public class UnityEventOnCollisionLayer : MonoBehaviour, IMB_OnCollisionEnter2D {
        [SerializeField] bool onlyOnce = true;
        [SerializeField] LayerMask layerMask;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvent = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEventGameObject[] codeEventCollision = Events.CodeEventGameObject.empty;

        [SerializeField, FormerlySerializedAs("onCollision")]
        UnityEvent unityEvent;

        bool triggered;

        public void OnCollisionEnter2D(Collision2D collision) {
            if (!enabled) return;
            // Returns early when the UnityEvent is null and isSet reports the plain code events as
            // unset, whatever the object-taking events hold.
            if (unityEvent == null && !Events.CodeEventExts.isSet(codeEvent)) return;
            if (onlyOnce && triggered) return;
            int layer = collision.gameObject.layer;
            // An object on layer 8 gives the bit 1 << 8 = 256, and the collision passes only if
            // that bit is set in the mask.
            if ((1 << layer & layerMask) == 0) return;

            triggered = true;
            Events.CodeEventExts.invoke(codeEvent);
            Events.CodeEventExts.invoke(codeEventCollision, collision.gameObject);
            unityEvent?.Invoke();
        }
    }
}
