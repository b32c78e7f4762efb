/*
 * Asset holding the ordered list of clips that ChainBackgroundPlayer plays in a loop.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.modules.module_sounds {
  [AdvancedInspector]
  public class ChainBackgroundAudio : ScriptableObject {
    [Expandable] public AudioClip[] chain;
  }
}
