/*
 * In Start, runs the code events and then the UnityEvent once. If neither is set, it logs a
 * warning that names the game object instead.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public class UnityEventOnStart : MonoBehaviour, IMB_Start {
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] codeEvent = Events.CodeEvent.empty;

        [SerializeField, FormerlySerializedAs("runOnStart")] 
        UnityEngine.Events.UnityEvent unityEvent;

        public void Start() {
            // The warning path is taken only when the UnityEvent is null and isSet also reports
            // the code events as unset.
            if (unityEvent == null && !Events.CodeEventExts.isSet(codeEvent)) {
                if (Log.d.isWarn()) Log.d.warn($"{nameof(UnityEventOnStart)} events are not set on game object '{name}'!");
            }
            else {
                Events.CodeEventExts.invoke(codeEvent);
                unityEvent?.Invoke();
            }
        }
    }
}
