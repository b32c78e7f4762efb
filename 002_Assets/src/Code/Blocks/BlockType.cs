using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// Kind of a block in the block mining game. Plain blocks can be replaced by a placed block and
  /// destroyed by mining; the subclasses say otherwise.
  /// </summary>
  [CreateAssetMenu(menuName = "Minecraft/Block Type")]
  public class BlockType : ScriptableObject {
    public virtual bool replaceable => false;
    public virtual bool destroyable => true;
  }
}
