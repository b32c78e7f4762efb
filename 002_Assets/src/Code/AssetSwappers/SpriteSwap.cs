/*
 * Swaps the sprite on this object's SpriteRenderer for an asset chosen by type from the current
 * level part. A prefab entry for the type wins: the renderer is hidden and a random prefab is
 * spawned as a child. Otherwise a random sprite from the sprite entry is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using AdvancedInspector;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.Rendering;

namespace Code.AssetSwappers {
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteSwap : SwapBase, IInspectorRunning {
        /// <summary>
        /// Valid types are the keys of both dictionaries combined, since either one can satisfy a
        /// type.
        /// </summary>
        protected override List<string> getPossibleTypes(WorldBindingLevelPart lp) => 
            lp.assetSwapSprites.Keys.Concat(lp.assetSwapPrefabsWithScale.Keys).ToList();

        protected override void awake(WorldBindingLevelPart lp) {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            // Prefab path: the renderer is disabled and emptied, so only the spawned child draws.
            // Its SortingGroup copies the renderer's order and layer, so the prefab sorts where
            // the sprite would have.
            if (lp.assetSwapPrefabsWithScale.TryGetValue(type, out var prefabArray)) {
                spriteRenderer.enabled = false;
                spriteRenderer.sprite = null;
                var _prefab = prefabArray.array.random();
                var go = _prefab.get.instantiate(transform);
                var sortingGroup = go.EnsureComponent<SortingGroup>();
                sortingGroup.sortingOrder = spriteRenderer.sortingOrder;
                sortingGroup.sortingLayerID = spriteRenderer.sortingLayerID;
                return;
            }
            if (lp.assetSwapSprites.TryGetValue(type, out var spriteArray)) {
                spriteRenderer.sprite = spriteArray.array.random().get;
                return;
            }
            // Reached when neither dictionary has the type; the renderer keeps whatever sprite it
            // already had.
            Log.d.error($"[{typeName}] Type \"{type}\" is empty");
        }

        protected override string typeName => "SpriteSwap";

        /// <summary>
        /// The IInspectorRunning header and footer hooks do nothing here.
        /// </summary>
        public void OnHeaderGUI() { }

        public void OnFooterGUI() { }
    }
}
