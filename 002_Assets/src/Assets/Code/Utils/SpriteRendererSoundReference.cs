/*
 * Holds a SpriteRenderer reference assigned in the inspector; the component has no behaviour of
 * its own.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace Assets.Code.Utils {
  [AdvancedInspector.AdvancedInspectorAttribute(true)]
  public class SpriteRendererSoundReference : MonoBehaviour {
    [JetBrains.Annotations.NotNull]
    public SpriteRenderer spriteRenderer;
  }
}
