/*
 * Holds one weapon's design data as a ScriptableObject asset: its upgrade steps, a separate
 * endless upgrade, a sku, a player-facing label and a UI icon. Each serialized field is exposed
 * through a read-only property, and the validation attributes mark which fields must be set.
 */
using System;
using AdvancedInspector;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Weapons {
  [Serializable]
  public class Weapon : ScriptableObject {
    [SerializeField, NonEmpty] private WeaponUpgrade[] _weaponUpgrades;
    /// <summary>
    /// Returns the serialized array itself rather than a copy, so changing its elements changes the
    /// asset.
    /// </summary>
    public WeaponUpgrade[] weaponUpgrades { get { return _weaponUpgrades; } }

    [SerializeField, NotNull] private WeaponUpgradeEndless _endlessWeaponUpgrade;
    public WeaponUpgradeEndless endlessWeaponUpgrade { get { return _endlessWeaponUpgrade; } }

    [SerializeField, UniqueGuid, Help(HelpType.Error, "Should not be changed after release")] 
    private string _sku;
    public string sku { get { return _sku; } }

    [SerializeField, Help(HelpType.Info, "Used when naming the weapon for the player.")] private string _label;
    public string label { get { return _label; } }

    [SerializeField, NotNull] private Sprite _uiIcon;
    public Sprite uiIcon { get { return _uiIcon; } }
  }
}
