/*
 * Palettes expose a non-empty list of colour entries; MaterialColorData pairs a read-only overlay
 * colour with a read-only multiply colour.
 */
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public abstract class ColorPalette : ScriptableObject {
    public abstract NonEmpty<ColorData[]> colors { get; }
  }

  [System.Serializable]
  public class MaterialColorData {
    [SerializeField] private Color _overlay, _multiply;
    public Color overlay { get { return _overlay; } }
    public Color multiply { get { return _multiply; } }
  }
}
