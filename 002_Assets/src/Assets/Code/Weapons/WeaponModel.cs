/*
 * Holds a weapon's per-player progress: its upgrade level and lock flag. Both are persisted as
 * player prefs keyed by the weapon's sku and exposed as reactive values. Instances are cached per
 * Weapon, so all callers share one model and its values. Prices, descriptions and damage
 * multipliers come from the weapon's fixed upgrade list while the level is inside it. Beyond the
 * list, they come from the endless upgrade.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Weapons
  {
  public class WeaponModel
    {
    public readonly Weapon data;
    readonly PrefVal<uint> _upgradeLevel;
    readonly PrefVal<bool> _isLocked;

    public IRxVal<uint> upgradeLevel => _upgradeLevel;
    public IRxVal<bool> isLocked => _isLocked;

    #region Cache

    /// <summary>
    /// The static cache keeps models for the whole process. The private constructor means models
    /// are created only through a.
    /// </summary>
    static readonly Dictionary<Weapon, WeaponModel> cache = new Dictionary<Weapon, WeaponModel>();
    public static WeaponModel a(Weapon weapon) => cache.getOrUpdate(weapon, () => new WeaponModel(weapon));

    #endregion

    WeaponModel(Weapon data)
      {
      this.data = data;
      // The flag defaults to true, so a weapon starts locked until unlock writes false.
      _isLocked = PrefVal.player.boolean($"weapon-unlocked|{data.sku}", true);
      _upgradeLevel = PrefVal.player.uinteger($"weapon-level|{data.sku}", 0);
      }

    public WeaponUpgrade getCurrentLevelUpgrade =>
      getLevelprefab(upgradeLevel.value.toIntClamped());

    public WeaponUpgrade getNextLevelUpgrade =>
      getLevelprefab(upgradeLevel.value.toIntClamped() + 1);

    WeaponUpgrade getLevelprefab(int level) =>
      data.weaponUpgrades.get(level).getOrElse(data.endlessWeaponUpgrade);

    public string getNextLevelDescription => getLevelDescription(upgradeLevel.value.toIntClamped() + 1);

    string getLevelDescription(int level)
      {
      var option = data.weaponUpgrades.get(level);
      return option.map(b => b.upgradeDescription).getOrElse(
        level > data.weaponUpgrades.Length ? data.endlessWeaponUpgrade.endlessUpgradeDescription : data.endlessWeaponUpgrade.upgradeDescription
      );
      }

    public float getCurrentDamageMultiplier()
      {
      var level = upgradeLevel.value.toIntClamped();
      var option = data.weaponUpgrades.get(level);
      // Fixed levels use a multiplier of 1. Past them, the endless formula gets the number of
      // levels beyond the list: level 5 with 3 fixed upgrades passes 2.
      return option.map(_ => 1f).getOrElse(data.endlessWeaponUpgrade.calculateDamageMultiplier(level - data.weaponUpgrades.Length));
      }

    public uint getCurrentGemPrice()
      {
      var level = upgradeLevel.value.toIntClamped();
      var option = data.weaponUpgrades.get(level);
      uint r = option.map(b => b.gemPrice).getOrElse(data.endlessWeaponUpgrade.calculatePrice(level - data.weaponUpgrades.Length));
      return r;
      }

    public void upgrade() => _upgradeLevel.value = _upgradeLevel.value + 1;
    public void degrade()
      {
      // The level is unsigned, so this guard stops it from wrapping around below zero.
      if (_upgradeLevel.value > 0)
        {
        _upgradeLevel.value = _upgradeLevel.value - 1;
        }
      }

    public void unlock() => _isLocked.value = false;
    }
  }
