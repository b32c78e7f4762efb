/*
 * Block type that cannot be replaced; only this type can be a crafting recipe input.
 */
using GenerationAttributes;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Craftable")]
  public class BlockTypeCraftable : BlockType {
    public override bool replaceable => false;
  }
}
