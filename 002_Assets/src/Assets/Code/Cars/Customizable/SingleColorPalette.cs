/*
 * Palette of single-colour entries, exposed through the base palette's colour list.
 */
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class SingleColorPalette : ColorPalette {
    [SerializeField, NonEmpty] private SingleColorData[] _colors;
    /// <summary>
    /// Calls get on the conversion on every read, so it depends on the array being non-empty.
    /// </summary>
    public override NonEmpty<ColorData[]> colors { get { return _colors.toNonEmpty<ColorData>().get; } }
  }
}
