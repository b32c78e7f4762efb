/*
 * Declares concrete, Serializable subclasses of the generic UnityOption for three payload types,
 * so that optional terrain materials, customization backgrounds or garage bindings become plain
 * non-generic types Unity can serialize.
 */
using Assets.Code.Screens.CarCustomization;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code {
  [System.Serializable]
  public class UnityOptionFerr2DTerrainMaterial : UnityOption<Ferr2DT_TerrainMaterial> {
    /// <summary>
    /// Only this subclass also offers a parameterless constructor.
    /// </summary>
    public UnityOptionFerr2DTerrainMaterial() { }
    public UnityOptionFerr2DTerrainMaterial(Option<Ferr2DT_TerrainMaterial> value) : base(value) { }
  }

  [System.Serializable] public class UnityOptionCustomizationBackgroundData : UnityOption<CustomizationBackgroundData> {
    public UnityOptionCustomizationBackgroundData(Option<CustomizationBackgroundData> value) : base (value) {}
  }
  [System.Serializable] public class UnityOptionGarageBackground : UnityOption<CarCustomizationGarageBinding> {
    public UnityOptionGarageBackground(Option<CarCustomizationGarageBinding> value) : base(value) { }
  }
}
