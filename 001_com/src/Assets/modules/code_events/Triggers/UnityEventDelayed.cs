/*
 * Runs its code events and then its UnityEvent delaySeconds after each enable, using a
 * fixed-update delay helper. The Action that the helper returns is kept in finishAction and called
 * on disable when stopOnDisable is set.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    public class UnityEventDelayed : MonoBehaviour, IMB_OnDisable {
        [SerializeField] bool stopOnDisable;
        [SerializeField] float delaySeconds = 1;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;
        [SerializeField, FormerlySerializedAs("afterDelay")] UnityEvent unityEvent;

        /// <summary>
        /// Starts as an empty action, so OnDisable can call it even before anything was scheduled.
        /// </summary>
        Action finishAction = () => {};

        internal void OnEnable() {
            finishAction = ASync.WithDelayFixedUpdate(gameObject, delaySeconds, run);
        }

        public void OnDisable() {
            if (stopOnDisable) finishAction();
        }

        void run() {
            Events.CodeEventExts.invoke(codeEvents);
            unityEvent?.Invoke();
        }
    }
}
