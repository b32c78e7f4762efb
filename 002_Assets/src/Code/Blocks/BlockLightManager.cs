using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// The light the blocks of a mining level are drawn in: 1 shows them as they are, 0 black. The
  /// day cycle tweens globalLightValue; each change tints the sprites of every enabled block.
  /// </summary>
  public class BlockLightManager : MonoBehaviour {
    [SerializeField, Range(0f, 1f)] float _globalLightValue = 1f;

    public float globalLightValue {
      get => _globalLightValue;
      set {
        _globalLightValue = Mathf.Clamp01(value);
        foreach (var block in Block.instances.active) {
          foreach (var sr in block.spritesParent.GetComponentsInChildren<SpriteRenderer>()) {
            sr.color = new Color(_globalLightValue, _globalLightValue, _globalLightValue, sr.color.a);
          }
        }
      }
    }
  }
}
