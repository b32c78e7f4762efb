/*
 * Counts matching 2D collisions down from counter. It fires the code events, the object-taking
 * code events and the UnityEvent when the count reaches zero. After firing it sets triggered and
 * ignores all further collisions. The serialized counter field is decremented in place.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public class UnityEventOnCollisionLayerWithCounter : MonoBehaviour, IMB_OnCollisionEnter2D {
        [SerializeField] int counter = 1;
        [SerializeField] LayerMask layerMask;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEventGameObject[] codeEventCollision = Events.CodeEventGameObject.empty;

        [SerializeField, FormerlySerializedAs("onCollision")] UnityEvent unityEvent;

        bool triggered;

        public void OnCollisionEnter2D(Collision2D collision) {
            if (!enabled) return;
            // Collisions that return here, or that fail the layer test below, do not change the
            // counter.
            if (unityEvent == null && !Events.CodeEventExts.isSet(codeEvents)) return;
            if (triggered) return;
            int layer = collision.gameObject.layer;
            if ((1 << layer & layerMask) == 0) return;

            // With counter 3, the third collision on a matching layer brings it to 0 and fires the
            // events.
            counter -= 1;

            if (counter == 0) {
                triggered = true;
                Events.CodeEventExts.invoke(codeEvents);
                Events.CodeEventExts.invoke(codeEventCollision, collision.gameObject);
                unityEvent?.Invoke();
            }
        }
    }
}
