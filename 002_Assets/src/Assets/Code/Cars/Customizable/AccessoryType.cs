/*
 * An accessory part type that can be marked as a weapon; validation clears the inherited removable
 * flag whenever the weapon flag is set.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public sealed class AccessoryType : RemovableCarPartType, IMB_OnValidate {
    [SerializeField, Help(HelpType.Info, "Weapons can't be removable.")]
    bool _isWeapon;

    public void OnValidate() {
      if (_isWeapon) _removable = false;
    }

    public bool isWeapon => _isWeapon;
  }
}
