/*
 * Accessory binding that also stores a scale multiplier for open cars, initialized to 1.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class CharacterPartBinding : AccessoryPartBinding {
    const string GROUP_SCALE_MULTIPLIERS = "Scale Multipliers";
    
    public override Option<CharacterPartBinding> asCharacter { get; } 
    
    /// <summary>
    /// Sets asCharacter to this instance, so code holding the base binding can get it back as a
    /// character binding.
    /// </summary>
    private CharacterPartBinding() {
      asCharacter = F.some(this);
    }
    
    [Group(GROUP_SCALE_MULTIPLIERS), SerializeField, Descriptor(Name = "Open cars")]
    float _scaleMultiplierForOpenCars = 1;
    public float scaleMultiplierForOpenCars => _scaleMultiplierForOpenCars;
  }
}
