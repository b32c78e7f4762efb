/*
 * In OnTriggerEnter2D, fires the plain code events, then the code events given the entering game
 * object, then the UnityEvent. This happens only when the entering collider carries the configured
 * tag.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    [AdvancedInspector.AdvancedInspector(true)]
    public class UnityEventOnTriggerTag : MonoBehaviour {
        [SerializeField] bool onlyOnce = true;

        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEventGameObject[] codeEventCollision = Events.CodeEventGameObject.empty;

        [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)] [SerializeField]
        string tag;
        [SerializeField, FormerlySerializedAs("onTrigger")] UnityEngine.Events.UnityEvent unityEvent;

        bool triggered;

        internal void OnTriggerEnter2D(Collider2D collision) {
            if (!enabled) return;
            if (unityEvent == null && !Events.CodeEventExts.isSet(codeEvents)) return;
            // Once triggered is set and onlyOnce is on, later entries are ignored.
            if (onlyOnce && triggered) return;
            if (!collision.CompareTag(tag)) return;

            triggered = true;
            Events.CodeEventExts.invoke(codeEvents);
            Events.CodeEventExts.invoke(codeEventCollision, collision.gameObject);
            unityEvent?.Invoke();
        }
    }
}
