/*
 * ScriptableObject asset that lists weapons along with the upgrade screen and reward binding they
 * use. Init wraps an asset, maps each configured Weapon through WeaponModel.a into an immutable
 * non-empty array, and reads the screen and binding straight from the asset.
 */
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.SolvoNor;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeData : ScriptableObject {
    [
      SerializeField, JetBrains.Annotations.NotNull
    ] private WeaponUpgradeScreen _weaponUpgradeScreen;
    public Weapon[] weapons { get { return _weapons; } }

    [
      SerializeField, JetBrains.Annotations.NotNull
    ] private WeaponRewardBinding _weaponRewardBinding;

    [SerializeField, NonEmpty, Help(HelpType.Info, "Weapons that are not given as rewards are unlocked automatically.")]
    private Weapon[] _weapons;

    public class Init {
      /// <summary>
      /// Kept so that both getters return the asset's current field values instead of copies taken
      /// at construction.
      /// </summary>
      private readonly WeaponUpgradeData data;
      public readonly NonEmpty<ImmutableArray<WeaponModel>> weapons;
      public WeaponUpgradeScreen weaponUpgradeScreen {
        get { return data._weaponUpgradeScreen; }
      }
      public WeaponRewardBinding weaponRewardBinding {
        get { return data._weaponRewardBinding; }
      }

      public Init(WeaponUpgradeData data) {
        this.data = data;
        // Relies on _weapons holding at least one entry, as the NonEmpty attribute on that field
        // requires.
        weapons = data._weapons.Select(WeaponModel.a).ToImmutableArray().toNonEmpty().__unsafeGetValue;
      }
    }
  }
}
