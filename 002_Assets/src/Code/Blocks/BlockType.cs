using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// Kind of a block in the block mining game. Plain blocks can be replaced by a placed block and
  /// destroyed by mining; the subclasses say otherwise.
  /// </summary>
  [CreateAssetMenu(menuName = "Minecraft/Block Type")]
  public class BlockType : ScriptableObject {
    /// <summary>Set for types a tool can mine; none for the rest.</summary>
    [SerializeField] UnityOptionMineable _mineable;
    /// <summary>The picture of this type in the inventory.</summary>
    [SerializeField] Sprite _UIRepresentation;

    public virtual bool replaceable => false;
    public virtual bool destroyable => true;
    public UnityOptionMineable mineable => _mineable;
    public Sprite UIRepresentation => _UIRepresentation;
  }
}
