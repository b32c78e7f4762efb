/*
 * Block type that keeps its base's non-replaceable, non-destroyable flags unchanged.
 */
using GenerationAttributes;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Laser")]
  public class BlockTypeLaser : BlockTypeUndestroyable {
  }
}
