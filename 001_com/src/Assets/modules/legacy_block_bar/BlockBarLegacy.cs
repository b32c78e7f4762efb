/*
 * Shows a fractional amount as a row of bar elements. It clones the first element so the row
 * matches maxActions and fills the elements from activeActions. The first element is set up
 * lazily: Awake, or any read of firstBlock, puts it in blockList, copies its colors and subscribes
 * to its clicks. Setting activeActions or the colors refreshes the fill values. A click on element
 * n pushes n through click, counting from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.modules.legacy_block_bar {
    using com.beltelor.TLPLib.Reactive;
    public class BlockBarLegacy : MonoBehaviour, IMB_Start, IMB_Awake {
        [SerializeField, NotNull, FormerlySerializedAs("firstBlock")] 
        BlockBarElement _firstBlock;
        [SerializeField] Color inactiveColor = new Color(1, 1, 1, 0.3f);
        [SerializeField] bool activeOnlyLast;

        /// <summary>
        /// Its setup puts _firstBlock at index 0 of blockList and copies activeColor and
        /// backgroundColor from it. Those colors stay default until the setup has run.
        /// </summary>
        readonly LazyVal<BlockBarElement> firstBlockL;
        BlockBarElement firstBlock => firstBlockL.strict;

        readonly List<BlockBarElement> blockList = new List<BlockBarElement>();

        Color activeColor, backgroundColor;

        float _activeActions = 1;
        readonly Subject<int> _click = new Subject<int>();
        public IObservable<int> click => _click;

        public float activeActions {
            get { return _activeActions; }
            set {
                // Assigning the current value returns early and skips the refresh.
                if (_activeActions == value) return;
                _activeActions = value;
                refreshValues();
            }
        }

        BlockBarLegacy() {
            firstBlockL = F.lazy(() => {
                blockList.Add(_firstBlock);
                activeColor = _firstBlock.bar.color;
                backgroundColor = _firstBlock.backgroundColor;
                _firstBlock.gameObject.uiClick().subscribe(gameObject, _ => _click.push(1));
                refreshColors();
                return _firstBlock;
            });
        }

        public void Awake() {
            firstBlockL.strict.forSideEffects();
        }

        public void Start() {
            refreshValues();
        }

        void refreshValues() {
            // For activeActions 2.5 the ceiling is 3. Blocks 0 and 1 get 1, block 2 gets 2.5 -
            // floor(2.49999) = 0.5, and the rest get 0. For 3.0, block 2 gets 3 - floor(2.99999) =
            // 1; the small offset makes a whole value show as a full block instead of 0.
            uint activeActionsUInt = (uint) Mathf.CeilToInt(activeActions);

            // Values above the number of blocks are clamped to that number after a warning.
            if (maxActions < activeActionsUInt) {
                if (Log.d.isWarn()) Log.d.warn($"{nameof(BlockBarLegacy)}({name}) active={activeActions} when max={maxActions}!");
                activeActionsUInt = maxActions;
            }

            for (int i = 0; i < blockList.Count; i++) {
                // For activeActions 0, activeActionsUInt - 1 wraps to the largest uint, so no
                // block takes the partial branch and every block gets 0. When activeOnlyLast is
                // set, only the last active block is filled.
                blockList[i].value = i == activeActionsUInt - 1 
                    ? activeActions - Mathf.Floor(activeActions - 0.00001f) 
                    : activeOnlyLast 
                        ? 0
                        : i < activeActionsUInt ? 1 : 0;
            }
        }

        void refreshColors() {
            for (int i = 0; i < blockList.Count; i++) {
                var block = blockList[i];
                block.activeColor = activeColor;
                block.inactiveColor = inactiveColor;
                block.backgroundColor = backgroundColor;
            }
        }

        public void setColors(Color active, Color inactive, Color background) {
            activeColor = active;
            inactiveColor = inactive;
            backgroundColor = background;
            refreshColors();
            refreshValues();
        }

        public void setColors(Color active) {
            // Builds the inactive and background colors from the active color and keeps each one's
            // current alpha. For example, active red with inactive alpha 0.3 gives an inactive red
            // at 0.3.
            setColors(active, active.withAlpha(inactiveColor.a), active.withAlpha(backgroundColor.a));
        }

        public uint maxActions {
            get { return (uint) blockList.Count; }
            set {
                // At least one block always remains, so a requested 0 becomes 1.
                value = Math.Max(value, 1);
                while (blockList.Count < value) {
                    // Reading firstBlock runs the lazy setup before cloning, if it has not run
                    // yet. Passing false to SetParent keeps the clone's local transform values.
                    var obj = Instantiate(firstBlock);
                    obj.transform.SetParent(transform, false);
                    obj.activeColor = activeColor;
                    obj.inactiveColor = inactiveColor;
                    obj.backgroundColor = backgroundColor;
                    obj.value = 0;
                    blockList.Add(obj);
                    // The count is read after Add, so each clone's handler pushes its own 1-based
                    // position; for example, the second block pushes 2.
                    var number = blockList.Count;
                    obj.gameObject.uiClick().subscribe(gameObject, _ => _click.push(number));
                }
                while (blockList.Count > value) {
                    // Blocks are removed from the end, and since value is at least 1, the first
                    // block is never destroyed.
                    Destroy(blockList.Last().gameObject);
                    blockList.RemoveAt(blockList.Count - 1);
                }
            }
        }

        /// <summary>
        /// Calls f only for elements whose runtime type is T and skips the rest.
        /// </summary>
        public void withEachElement<T>(Act<T> f) where T : BlockBarElement {
            foreach (var element in blockList) {
                foreach (var t in F.opt(element as T)) {
                    f(t);
                }
            }
        }
        /// <summary>
        /// An index outside blockList throws from the list indexer. An element that is not a T is
        /// skipped.
        /// </summary>
        public void withIndElement<T>(int ind, Act<T> f) where T : BlockBarElement {
            foreach (var t in F.opt(blockList[ind] as T)) {
                f(t);
            }
        }
        /// <summary>
        /// Passes each matching element's index in blockList along with the element.
        /// </summary>
        public void withEachIndAndElement<T>(Act<int, T> f) where T : BlockBarElement {
            for (int i = 0; i < blockList.Count; i++) {
                foreach (var t in F.opt(blockList[i] as T)) {
                    f(i, t);
                }
            }
        }
    }
}
