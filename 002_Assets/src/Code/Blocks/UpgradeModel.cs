/*
 * UpgradeModel stores an upgrade's level index in a player preference and derives the current
 * level from it. The factory a keys that preference with the upgradable's preferencesKey and
 * starts it at 0. currentLevel is a mapping over the preference, so each write made by upgrade is
 * reflected there. toGeneric builds another model over the same preference, letting differently
 * typed views share one stored level.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class UpgradeModel<Data, DataWithPrice> 
  where Data : UpgradeDataWithVisual
  where DataWithPrice : LevelData<Data> {
    /**
    <summary>
    Represents a data model of an Upgrade.
    It has:
    1) Information of its current level.
    2) The abilits of updrading to the next available level.
    3) Saving its last upgrade into player preferences.
    </summary>
    */
    public readonly IUpgradable<Data, DataWithPrice> upgradable;
    public readonly IRxVal<UpgradableLevel<Data>> currentLevel;
    // Index 0 corresponds to a level that wasn't upgraded
    readonly PrefVal<ushort> pref;

    public static UpgradeModel<Data, DataWithPrice> a(IUpgradable<Data, DataWithPrice> upgradable) =>
      new UpgradeModel<Data, DataWithPrice>(upgradable, PrefVal.player.custom(
        $"upgradable-{upgradable.preferencesKey}", (ushort) 0 ,SerializedRW.uShort)
      );

    UpgradeModel(IUpgradable<Data, DataWithPrice> upgradable, PrefVal<ushort> pref) {
      this.upgradable = upgradable;
      this.pref = pref;
      currentLevel = pref.map(upgradeLevelIndex => {
				// Looks up the entry at the same index, which is the next upgrade to buy: at index
				// 0 this is the price of levels[0].
				var priceOpt = upgradable.levels.get(upgradeLevelIndex).map(dwp => dwp.price);
				// Index 0 uses initialValue; index n uses levels[n-1], clamped to the last entry,
				// so with 3 levels a stored 5 still reads levels[2].
				Data data =
					upgradeLevelIndex == 0 ? upgradable.initialValue :
					upgradable.levels[Math.Min(upgradable.levels.Count - 1, upgradeLevelIndex - 1)].data;
        return new UpgradableLevel<Data>(upgradeLevelIndex, data, priceOpt);
      });
    }

    /// <summary>
    /// The passed upgradable supplies the levels and initial value, while the index comes from the
    /// shared preference, so both lists are read with one stored number.
    /// </summary>
    public UpgradeModel<Data_, DataWithPrice_> toGeneric<Data_, DataWithPrice_>(IUpgradable<Data_, DataWithPrice_> upgradable) 
    where Data_ : UpgradeDataWithVisual 
    where DataWithPrice_ : LevelData<Data_> => new UpgradeModel<Data_, DataWithPrice_>(upgradable, pref);

    public void upgrade() {
      // With 3 levels the index can rise from 0 to 3; a call at 3 only logs and leaves the
      // preference unchanged.
      if (currentLevel.value.levelIndex < upgradable.levels.Count) pref.value++;
      else Log.d.error($"Trying to upgrade to level number {currentLevel.value.levelIndex + 1}" + 
        $"but only {upgradable.levels.Count} upgrades are available. Ignoring");
    }
  }

  /// <summary>
  /// Lets callers write UpgradeModel.a&lt;Data, DataWithPrice&gt;(upgradable).
  /// </summary>
  public static class UpgradeModel {
    public static UpgradeModel<Data, DataWithPrice> a<Data, DataWithPrice>(
      IUpgradable<Data, DataWithPrice> upgradable
    ) where Data : UpgradeDataWithVisual where DataWithPrice : LevelData<Data> =>
      UpgradeModel<Data, DataWithPrice>.a(upgradable);
  }
}
