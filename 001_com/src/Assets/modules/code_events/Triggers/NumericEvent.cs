/*
 * Holds an integer as a reactive value and fires lists of code events when it changes to a value
 * that matches a rule. Awake creates the reactive reference from startingNumber and subscribes one
 * handler. The handler checks every rule in onNumberEvents in array order. changeNumber and
 * addNumber write to that reference, so they need Awake to have run first.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
    public class NumericEvent : MonoBehaviour, IMB_Awake {
        enum Comparers {
            Equal, GreaterThan, LessThan
        }

        [Serializable]
        class OnNumber {
            [SerializeField] Comparers comparer;
            [SerializeField] int number;
            [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
            public Events.CodeEvent[] codeEvents = Events.CodeEvent.empty;

            /// <summary>
            /// Tests value against number with the chosen comparer; for example, GreaterThan with
            /// number 3 accepts 4 but rejects 3. An enum value outside the three cases throws.
            /// </summary>
            public bool isvalidFor(int value) {
                switch (comparer) {
                    case Comparers.Equal: return value == number;
                    case Comparers.GreaterThan: return value > number;
                    case Comparers.LessThan: return value < number;
                    default:
                        throw new Exception();
                }
            }
        }

        [SerializeField] int startingNumber;
        [SerializeField] OnNumber[] onNumberEvents = F.emptyArray<OnNumber>();

        IRxRef<int> _number;
        [AdvancedInspector.Inspect]
        [AdvancedInspector.ReadOnly]
        [AdvancedInspector.Expandable(false)]
        public IRxVal<int> number => _number;

        public void Awake() {
            _number = RxRef.a(startingNumber);
            _number.subscribe(gameObject, value => {
                // Each matching rule fires, not just the first one, so one value can trigger
                // several event lists.
                foreach (var onNumberEvent in onNumberEvents) {
                    if (onNumberEvent.isvalidFor(value)) {
                        Events.CodeEventExts.invoke(onNumberEvent.codeEvents);
                    }
                }
            });
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void changeNumber(int value) {
            _number.value = value;
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void addNumber(int value) {
            // Reads the current value, adds to it and writes the result back through the
            // reference; for example, 5 plus -2 stores 3.
            _number.value += value;
        }
    }
}
