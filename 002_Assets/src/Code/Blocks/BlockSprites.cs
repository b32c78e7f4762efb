/*
 * Declares a component with no fields or methods; it carries only an inspector help note.
 */
using AdvancedInspector;
using UnityEngine;

namespace Code.Blocks {
  [Help(HelpType.Info, HelpPosition.Top, 
    "Minecraft block sprites are sized differently." +
    "This helper script scales and positions spriteRenderers of a block " +
    "so that all block prefabs are uniformly sized"
  )]
  public class BlockSprites : MonoBehaviour {
  }
}
