/*
 * Base for components that fire code events when a 2D collider with a given tag reaches them.
 * Subclasses pass the collider to triggerEvent from their own callbacks. A match fires the plain
 * code events and then the object-taking ones.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
    public abstract class UnityEventOnTagBase : MonoBehaviour {
        [SerializeField] bool onlyOnce = true;

        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEventGameObject[] codeEventsGO = Events.CodeEventGameObject.empty;

        [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)] 
        public string tag;

        bool triggered;

        protected void triggerEvent(Collider2D collision) {
            if (!enabled) return;
            // With onlyOnce off, every matching collider fires the events; with it on, only the
            // first one does.
            if (onlyOnce && triggered) return;
            if (!collision.CompareTag(tag)) return;

            triggered = true;
            Events.CodeEventExts.invoke(codeEvents);
            Events.CodeEventExts.invoke(codeEventsGO, collision.gameObject);
        }
    }
}
