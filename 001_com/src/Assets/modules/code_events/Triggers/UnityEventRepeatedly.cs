/*
 * Fires code events and a UnityEvent on a schedule run by a coroutine that steps through
 * intervals. Nothing runs until start is called. On its first call, start builds and caches one
 * WaitForSeconds per interval, then stops any running coroutine before starting a new one. stop
 * halts every coroutine on this component.
 */
using System.Collections;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public class UnityEventRepeatedly : MonoBehaviour {
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived]
        Events.CodeEvent[] codeEvent = Events.CodeEvent.empty;

        [SerializeField] float[] intervals = { 1 };
        [SerializeField] bool loop = true;
        [SerializeField, FormerlySerializedAs("onInterval")] UnityEvent unityEvent;
        [SerializeField] bool invokeBeforeDelay;

        WaitForSeconds[] cachedIntervals;

        public void start() {
            // The cache is built once, so changes to intervals after the first start have no
            // effect.
            if (cachedIntervals == null) cachedIntervals = intervals.map(f => new WaitForSeconds(f));

            if (cachedIntervals.Length == 0) {
                Debug.LogError($"{nameof(cachedIntervals)} must contain at least one element");
                return;
            }
            // Stopping first keeps a second start call from running two schedules at the same
            // time.
            stop();
            StartCoroutine(run());
        }

        public void stop() => StopAllCoroutines();

        IEnumerator run() {
            if (invokeBeforeDelay) invokeEvents();
            int index = 0;
            while (true) {
                yield return cachedIntervals[index];
                invokeEvents();
                // With intervals {1, 2} and invokeBeforeDelay off, events fire at 1 s, 3 s, 4 s, 6
                // s and so on while loop is set. With loop off, they stop after the firing at 3 s.
                if (++index >= cachedIntervals.Length) {
                    index = 0;
                    if (!loop) break;
                }
            }
        }

        void invokeEvents() {
            Events.CodeEventExts.invoke(codeEvent);
            unityEvent.Invoke();
        }
    }
}
