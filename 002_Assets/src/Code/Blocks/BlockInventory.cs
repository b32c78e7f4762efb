using System.Collections.Generic;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// The mined blocks the player carries, counted by type.
  /// </summary>
  public class BlockInventory : MonoBehaviour {
    public class Init {
      readonly Dictionary<BlockType, uint> amounts = new Dictionary<BlockType, uint>();

      /// <summary>0 for a type the inventory holds none of.</summary>
      public uint amountOfBlocks(BlockType type) => amounts.TryGetValue(type, out var amount) ? amount : 0;

      /// <summary>One more block of the type: a mined block, or a bought consumable.</summary>
      public void add(BlockType type) => amounts[type] = amountOfBlocks(type) + 1;
    }
  }
}
