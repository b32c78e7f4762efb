/*
 * Block type whose replaceable flag is true; all other behaviour is inherited.
 */
using GenerationAttributes;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Replaceable")]
  public class BlockTypeReplaceable : BlockType {
    public override bool replaceable => true;
  }
}
