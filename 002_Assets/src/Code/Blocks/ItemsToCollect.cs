using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// Marks the items a mining level asks the player to collect (see UnityOptionItemsToCollect).
  /// </summary>
  public class ItemsToCollect : MonoBehaviour { }
}
