/*
 * Block type that overrides both base flags, becoming neither replaceable nor destroyable.
 */
using GenerationAttributes;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Undestroyable")]
  public class BlockTypeUndestroyable : BlockType {
    public override bool replaceable => false;
    public override bool destroyable => false;
  }
}
