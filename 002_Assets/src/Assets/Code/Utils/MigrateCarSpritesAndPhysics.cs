/*
 * Adds yPosChange to the local y of every direct child of each listed transform, run from an
 * inspector button.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.Utils {
public class MigrateCarSpritesAndPhysics : MonoBehaviour {
  [SerializeField] float yPosChange = .69f;
  [SerializeField] Transform[] carSprites;

  [Inspect]
  void changePositions() {
    // Each run adds the offset again, so two runs with the default move the children up by 1.38.
    foreach (var carSprite in carSprites) {
      foreach (Transform sprite in carSprite) {
        // ReSharper disable once PossibleNullReferenceException
        sprite.localPosition = sprite.localPosition.withY(
          sprite.localPosition.y + yPosChange
        );
      }
    }
  }
}
}
