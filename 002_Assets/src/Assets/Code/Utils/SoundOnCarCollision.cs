/*
 * Holds a SoundInfo and shows an inspector error when the object has no Rigidbody2D.
 */
using AdvancedInspector;
using Assets.modules.module_sounds;
using UnityEngine;

namespace Assets.Code.Utils {
  [AdvancedInspector(true)]
  public class SoundOnCarCollision : MonoBehaviour {
    [AdvancedInspector.Help("help")] public SoundInfo sound;

    HelpItem help() {
      if (!GetComponent<Rigidbody2D>()) return new HelpItem(HelpType.Error, "Should contain Rigidbody2D");
      return null;
    }
  }
}
