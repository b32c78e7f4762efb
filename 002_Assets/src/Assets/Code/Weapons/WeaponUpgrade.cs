/*
 * Holds designer-set data for a weapon upgrade: the prefab it applies, its gem price and a
 * description. The endless variant works out a price and a damage multiplier for each endless
 * level, both growing linearly from level zero. A serializable option class holds an optional
 * WeaponUpgradeData reference.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Weapons {
  [System.Serializable]
  public class WeaponUpgrade {
    [SerializeField, JetBrains.Annotations.NotNull] private WeaponUpgradeBinding _prefab;
    [SerializeField] private uint _gemPrice;
    [SerializeField] private string _upgradeDescription;

    public WeaponUpgradeBinding prefab { get { return _prefab; } }
    public uint gemPrice { get { return _gemPrice; } }
    public string upgradeDescription { get { return _upgradeDescription; } }
  }

  [System.Serializable]
  public class WeaponUpgradeEndless : WeaponUpgrade {
    [SerializeField] private uint _weaponPriceIncrease;
    [SerializeField] private float _weaponDamageIncreaseMultiplier;
    [SerializeField] private string _endlessUpgradeDescription;

    /// <summary>
    /// Price grows linearly: with gemPrice 100, increase 20 and level 3 the sum is 100 + 60 = 160,
    /// which is rounded through float and then converted with toUIntClamped.
    /// </summary>
    public uint calculatePrice(int endlessLvl) {
      return Mathf.RoundToInt(gemPrice + (endlessLvl * _weaponPriceIncrease)).toUIntClamped();
    }

    /// <summary>
    /// Level 0 always gives 1; with an increase of 0.25, level 2 gives 1.5.
    /// </summary>
    public float calculateDamageMultiplier(int endlessLvl) {
      return 1 + (endlessLvl * _weaponDamageIncreaseMultiplier);
    }

    public override string ToString() {
      return
        string.Format("Endless prices: {0}, {1}, {2} ...\n", calculatePrice(0), calculatePrice(1), calculatePrice(2)) +
        string.Format("Endless multipliers: {0}, {1}, {2} ...", calculateDamageMultiplier(0), calculateDamageMultiplier(1), calculateDamageMultiplier(2));
    }

    public string endlessUpgradeDescription { get { return _endlessUpgradeDescription; } }
  }

  /// <summary>
  /// A concrete subclass gives Unity a non-generic type it can serialize.
  /// </summary>
  [System.Serializable]
  public class UnityOptionWeaponUpgradeData : UnityOption<WeaponUpgradeData> {}
}
