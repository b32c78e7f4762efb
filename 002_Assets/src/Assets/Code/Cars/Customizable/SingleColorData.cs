/*
 * Paints only a part's primary fragments in a single color, through the same ColorDataPaint helper
 * that DoubleColorData uses.
 */
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>A paint option of one color, for the primary fragments of a part.</summary>
  [CreateAssetMenu(menuName = "Game/Single Color Data")]
  public class SingleColorData : ColorData {
    [SerializeField] Color _color = Color.white;

    public override void applyTo(CarPartSpritesBase sprites, ICarMaterialFactory materialFactory) {
      ColorDataPaint.paint(sprites.primaryColorFragments, _color, materialFactory);
    }
  }

  static class ColorDataPaint {
    /// <summary>
    /// Null or destroyed fragments are skipped. Every other fragment gets the factory's shared
    /// material for this color and the same color as its tint.
    /// </summary>
    public static void paint(SpriteRenderer[] fragments, Color color, ICarMaterialFactory materialFactory) {
      foreach (var fragment in fragments) {
        if (!fragment) continue;
        fragment.sharedMaterial = materialFactory.material(color);
        fragment.color = color;
      }
    }
  }
}
