/*
 * Consumable pairs a block-typed consumable upgrade model with a second model built from it for
 * the generic data type. Instances are compared only by the wrapped item. The constructor makes
 * genericUpgradeModel through toGeneric, which reuses the original model's preference, so both
 * models read and advance the same stored level index.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.MinecraftUpgradables {
  public struct Consumable : IEquatable<Consumable> {
    public readonly WithBlockType<UpgradeModel<ConsumableUpgradeDataWithVisual, LevelData<ConsumableUpgradeDataWithVisual>>> item;
    public UpgradeModel<UpgradeDataWithVisual, LevelData<UpgradeDataWithVisual>> genericUpgradeModel;

    public Consumable(WithBlockType<UpgradeModel<ConsumableUpgradeDataWithVisual, LevelData<ConsumableUpgradeDataWithVisual>>> item) {
      this.item = item;
      this.genericUpgradeModel = item.a.toGeneric(
        item.a.upgradable.toGeneric<ConsumableUpgradeDataWithVisual, LevelData<ConsumableUpgradeDataWithVisual>, UpgradeDataWithVisual>()
      );
    }

    /// <summary>
    /// Resolves to the static object.Equals, so two values with a null item are equal and a null on
    /// one side gives false; genericUpgradeModel plays no part in equality.
    /// </summary>
    public bool Equals(Consumable other) => Equals(item, other.item);
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is Consumable ? Equals((Consumable) obj) : false;
    }

    /// <summary>
    /// Kept in line with Equals: a null item hashes to 0, otherwise the item's own hash is used.
    /// </summary>
    public override int GetHashCode() => item == null ? 0 : item.GetHashCode();

    public static bool operator ==(Consumable left, Consumable right) => left.Equals(right);
    public static bool operator !=(Consumable left, Consumable right) => !left.Equals(right);

    public UpgradeModel<ConsumableUpgradeDataWithVisual, LevelData<ConsumableUpgradeDataWithVisual>> upgradeModel => item.a;
    /// <summary>
    /// Every conversion runs the constructor, so each one builds a fresh genericUpgradeModel over
    /// the same shared preference.
    /// </summary>
    public static implicit operator Consumable(WithBlockType<UpgradeModel<ConsumableUpgradeDataWithVisual, LevelData<ConsumableUpgradeDataWithVisual>>> wbt) => new Consumable(wbt);
  }
}
