/*
 * Base components that choose an asset by a string type from the current level's world-binding
 * level part when the object wakes. SwapBase looks up the level part and hands it to the subclass.
 * SwapBaseSimple adds the common pattern: look up the type in a dictionary, pick a random element
 * of the array stored there, and pass it to the subclass. Level.instance must be set before any of
 * these components runs Awake.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;

using UnityEngine.Serialization;
using AdvancedInspector;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Extensions;

namespace Code.AssetSwappers {
    public abstract class SwapBase: MonoBehaviour, IMB_Awake {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the field name "type".
        /// </summary>
        [SerializeField, FormerlySerializedAs("type")] string _type;

        protected abstract List<string> getPossibleTypes(WorldBindingLevelPart lp);

        /// <summary>
        /// Shows the current type read-only in the inspector.
        /// </summary>
        [Inspect, ReadOnly, UsedImplicitly]
        string actualType => type;

        protected abstract void awake(WorldBindingLevelPart lp);

        /// <summary>
        /// If the level part is missing, the error is logged and the subclass awake is skipped, so
        /// no asset is applied.
        /// </summary>
        public void Awake() {
            var lp = Level.instance.worldBindingLp;
            if (!lp) {
                Log.d.error($"[{typeName}] Level Part not found");
                return;
            }
            awake(lp);
        }

        public string type => _type;

        protected abstract string typeName { get; }
    }

    ///<typeparam name="ElementArrayStruct">Object in inspector storing array of <see cref="Element"/></typeparam>
    public abstract class SwapBaseSimple<ElementArrayStruct, Element> : SwapBase {
        protected abstract IDictionary<string, ElementArrayStruct> extract(WorldBindingLevelPart lp);

        protected abstract Element[] extract(ElementArrayStruct arrayStruct);

        protected abstract void awake(Element element);

        /// <summary>
        /// Three outcomes: the type is missing, which logs "does not exist"; the array is empty, so
        /// random() gives no value and "is empty" is logged; or one random element is passed to
        /// awake(Element).
        /// </summary>
        protected override void awake(WorldBindingLevelPart lp) {
            if (extract(lp).TryGetValue(type, out var arrayStruct)) {
                if (extract(arrayStruct).random().valueOut(out var selectedElement)) {
                    awake(selectedElement);
                } else Log.d.error($"[{typeName}] Type \"{type}\" is empty");  
                return;
            }
            Log.d.error($"[{typeName}] Type \"{type}\" does not exist in current Level Part");
        }

        protected override List<string> getPossibleTypes(WorldBindingLevelPart lp) => extract(lp).Keys.ToList();
    }
}
