/*
 * Runs the start events when the effect starts and schedules its GameObject's destruction after
 * the duration. onEffectEnd is raised from OnDestroy, so listeners hear of the destruction whether
 * it was timed or not.
 */
#region

using System;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

#endregion

namespace Code.Blocks
{
    public class BlockEffect : MonoBehaviour, IMB_Start, IMB_OnDestroy
    {
        [SerializeField, CreateDerived, NotNull]
        CodeEvent[] onStart = CodeEvent.empty;

        [SerializeField, FormerlySerializedAs("duration")]
        float _duration = 1f;
        public float duration => _duration;

        public void Start() {
            onStart.invoke();
            Destroy(gameObject, _duration);
        }

        public event Action onEffectEnd;

        public void OnDestroy() => onEffectEnd?.Invoke();
    }
}
