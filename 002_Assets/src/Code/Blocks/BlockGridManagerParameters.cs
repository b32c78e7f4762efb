/*
 * Serialized settings for the block grid: a crafting table plus liquid and sand tick intervals,
 * which args() turns into a fresh BlockGridManagerArgs each call, combined with the spawners and
 * instance trackers the caller supplies.
 */
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
    [System.Serializable]
    public class BlockGridManagerParameters {
        
        [SerializeField] [NotNull] private BlocksCraftingTable _craftingTable;

        /// <summary>
        /// Tick intervals in seconds, with defaults of 0.1 and 0.2, passed unchanged into the args.
        /// </summary>
        [SerializeField] private float 
            _liquidMoveTickSeconds = 0.1f,
            _sandMoveTickSeconds = 0.2f;

        /// <summary>
        /// Any tracker left null or omitted falls back to the matching static instances collection.
        /// </summary>
        public BlockGridManager.BlockGridManagerArgs args(
            CreatureSpawner[] creatureSpawners,
            ActiveInstanceTracker<Block> blockInstances = null,
            ActiveInstanceTracker<BlackHole> blackholeInstances = null,
            ActiveInstanceTracker<BlockStream> blockStreamInstances = null
        ) => new BlockGridManager.BlockGridManagerArgs(
            _liquidMoveTickSeconds,
            _sandMoveTickSeconds,
            creatureSpawners,
            blockInstances ?? Block.instances,
            blackholeInstances ?? BlackHole.instances,
            blockStreamInstances ?? BlockStream.instances
        );

        public BlocksCraftingTable craftingTable => _craftingTable;
    }
}
