/*
 * Builds one typed upgrade model for each upgradable item from the configured upgradables and
 * keeps them together. The eight tool-like models are also gathered into a non-empty generic list.
 * The consumables keep their block type through WithBlockType and are handed to Consumables. The
 * creature spawn roster is derived reactively from the creature spawner model's current level.
 * ToolOrConsumable, Tool and WithBlockType are small wrappers with value equality, so they are
 * compared and hashed by what they hold.
 */
using System;
using System.Collections.Immutable;
using Code.Blocks.ConsumableItems;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace Code.Blocks.MinecraftUpgradables {
  public class MinecraftUpgradeModels {
    public readonly UpgradeModel <BackpackUpgradeData, BackpackUpgradeDataWithPrice> backpack;
    public readonly UpgradeModel<CarSpeedUpgradeData, CarSpeedUpgradeDataWithPrice> carSpeed;
    public readonly UpgradeModel<CarJumpHeightUpgradeData, CarJumpHeightUpgradeDataWithPrice> carJumpHeight;
    public readonly UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> pickaxe;
    public readonly UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> axe;
    public readonly UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> shovel;
    public readonly UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> waterBucket;
    public readonly UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> lavaBucket;
    /// <summary>
    /// Holds eight generic views of the tool-like models, in constructor order: backpack, car
    /// speed, car jump height, pickaxe, axe, shovel, water bucket, lava bucket.
    /// </summary>
    public readonly NonEmpty<ImmutableArray<Tool>> tools;
    
    public readonly Consumables consumables;
    /// <summary>
    /// Follows the creature spawner's current level, so subscribers see a new roster whenever that
    /// level changes.
    /// </summary>
    public readonly IRxVal<NonEmpty<ImmutableArray<Creature>>> creatureSpawnRoster;

    public MinecraftUpgradeModels(
      UpgradableBackpack backpack,
      UpgradableCarSpeed carSpeed,
      UpgradableCarJumpHeight carJumpHeight,
      UpgradablePickaxe pickaxe,
      UpgradableAxe axe,
      UpgradableShovel shovel,
      UpgradableWaterBucket waterBucket,
      UpgradableLavaBucket lavaBucket,
      WithBlockType<UpgradableTnt> tnt,
      WithBlockType<UpgradableNuke> nuke,
      WithBlockType<UpgradableWaterBomb> waterBomb,
      WithBlockType<UpgradableLavaBomb> lavaBomb,
      WithBlockType<UpgradableGoldenDuck> goldenDuck,
      WithBlockType<UpgradableCreatureSpawner> creatureSpawner,
      WithBlockType<UpgradableRocket> rocket,
      WithBlockType<UpgradableDrill> drill,
      WithBlockType<UpgradableSponge> sponge,
      WithBlockType<UpgradableTurret> turret,
      WithBlockType<UpgradableLaser> laser
    ) {
      // Each model is built with UpgradeModel.a from its upgradable, which fixes the data and
      // priced-data types for that item.
      this.backpack = UpgradeModel.a<BackpackUpgradeData, BackpackUpgradeDataWithPrice>(backpack);
      this.carSpeed = UpgradeModel.a<CarSpeedUpgradeData, CarSpeedUpgradeDataWithPrice>(carSpeed);
      this.carJumpHeight = UpgradeModel.a<CarJumpHeightUpgradeData, CarJumpHeightUpgradeDataWithPrice>(carJumpHeight);
      
      // All five mining tools share the MiningSpeedData types, which lets getToolsUpgradeModel
      // return any of them under one return type.
      this.pickaxe = UpgradeModel.a<MiningSpeedData, MiningSpeedDataWithPrice>(pickaxe);
      this.axe = UpgradeModel.a<MiningSpeedData, MiningSpeedDataWithPrice>(axe);
      this.shovel = UpgradeModel.a<MiningSpeedData, MiningSpeedDataWithPrice>(shovel);
      this.waterBucket = UpgradeModel.a<MiningSpeedData, MiningSpeedDataWithPrice>(waterBucket);
      this.lavaBucket = UpgradeModel.a<MiningSpeedData, MiningSpeedDataWithPrice>(lavaBucket);
      
      // withA keeps each consumable's block type and swaps its payload for the built model. Drill
      // is built with the rocket data types, which lets BlockAnihilator read the same fields from
      // either model.
      consumables = new Consumables(
        tnt.withA(UpgradeModel.a<TntUpgradeData, TntUpgradeDataWithPrice>(tnt.a)),
        nuke.withA(UpgradeModel.a<NukeUpgradeData, NukeUpgradeDataWithPrice>(nuke.a)),
        waterBomb.withA(UpgradeModel.a<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice>(waterBomb.a)),
        lavaBomb.withA(UpgradeModel.a<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice>(lavaBomb.a)),
        goldenDuck.withA(UpgradeModel.a<GoldenDuckUpgradeData, GoldenDuckUpgradeDataWithPrice>(goldenDuck.a)),
        creatureSpawner.withA(
          UpgradeModel.a<CreatureSpawnerUpgradeData, CreatureSpawnerUpgradeDataWithPrice>(creatureSpawner.a)
        ),
        rocket.withA(UpgradeModel.a<RocketUpgradeData, RocketUpgradeDataWithPrice>(rocket.a)),
        drill.withA(UpgradeModel.a<RocketUpgradeData, RocketUpgradeDataWithPrice>(drill.a)),
        sponge.withA(UpgradeModel.a<SpongeUpgradeData, SpongeUpgradeDataWithPrice>(sponge.a)),
        turret.withA(UpgradeModel.a<TurretUpgradeData, TurretUpgradeDataWithPrice>(turret.a)),
        laser.withA(UpgradeModel.a<LaserUpgradeData, LaserUpgradeDataWithPrice>(laser.a))
      );

      // The roster is looked up on the original creature spawner upgradable by the current level
      // index, e.g. level index 2 asks creatureSpawnRoster(2).
      creatureSpawnRoster =
        consumables.creatureSpawner.a.currentLevel
                   .map(a => creatureSpawner.a.creatureSpawnRoster(a.levelIndex));

      // no type specific data will be asked, that's why stating the type like this
      UpgradeDataWithVisual type = null;
      // Each generic model becomes a Tool through the implicit conversion. With eight elements,
      // toNonEmpty cannot be empty, so get succeeds.
      tools = ImmutableArray.Create(
          (Tool) this.backpack.toGeneric(this.backpack.upgradable.toGeneric(type)),
          (Tool) this.carSpeed.toGeneric(this.carSpeed.upgradable.toGeneric(type)),
          (Tool) this.carJumpHeight.toGeneric(this.carJumpHeight.upgradable.toGeneric(type)),
          (Tool) this.pickaxe.toGeneric(this.pickaxe.upgradable.toGeneric(type)),
          (Tool) this.axe.toGeneric(this.axe.upgradable.toGeneric(type)),
          (Tool) this.shovel.toGeneric(this.shovel.upgradable.toGeneric(type)),
          (Tool) this.waterBucket.toGeneric(this.waterBucket.upgradable.toGeneric(type)),
          (Tool) this.lavaBucket.toGeneric(this.lavaBucket.upgradable.toGeneric(type))
      ).toNonEmpty().get;

    }

    /// <summary>
    /// Maps a mining tool to its model. Any value outside the five handled cases throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> getToolsUpgradeModel(
      MiningTools.MiningTool miningTool
    ) {
      switch (miningTool) {
        case MiningTools.MiningTool.Pickaxe: return pickaxe;
        case MiningTools.MiningTool.Axe: return axe;
        case MiningTools.MiningTool.Shovel: return shovel;
        case MiningTools.MiningTool.WaterBucket: return waterBucket;
        case MiningTools.MiningTool.LavaBucket: return lavaBucket;
      }

      throw new ArgumentOutOfRangeException(nameof(miningTool), miningTool, null);
    }
  }
  
  /// <summary>
  /// A value wrapper over an Either of Tool or Consumable. The implicit conversions let either kind
  /// be passed where a ToolOrConsumable is expected.
  /// </summary>
  public struct ToolOrConsumable : IEquatable<ToolOrConsumable> {
    public readonly Either<Tool, Consumable> either;

    /// <summary>
    /// Picks the generic upgrade model from whichever side is held, so callers can read levels
    /// without checking the kind.
    /// </summary>
    public UpgradeModel<UpgradeDataWithVisual, LevelData<UpgradeDataWithVisual>> upgradeModel => either.fold(
      tool => tool.upgradeModel,
      consumable => consumable.genericUpgradeModel
    );

    public static implicit operator ToolOrConsumable(Tool tool) => new ToolOrConsumable(tool);
    public static implicit operator ToolOrConsumable(Consumable consumable) => new ToolOrConsumable(consumable);

    public ToolOrConsumable(Either<Tool, Consumable> either) {
      this.either = either;
    }

    public override string ToString() => $"ToolOrConsumable(either: {either})";

    /// <summary>
    /// 0 * 397 is zero, so the hash equals the inner Either's hash, which keeps it consistent with
    /// Equals.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        return (0 * 397) ^ either.GetHashCode();
      }
    }

    public bool Equals(ToolOrConsumable other) => either.Equals(other.either);

    /// <summary>
    /// A boxed ToolOrConsumable is unboxed and compared by its Either. Null and other types give
    /// false.
    /// </summary>
    public override bool Equals(object obj) =>
      !ReferenceEquals(null, obj)
      && obj is ToolOrConsumable && Equals((ToolOrConsumable) obj);

    public static bool operator ==(ToolOrConsumable left, ToolOrConsumable right) => left.Equals(right);
    public static bool operator !=(ToolOrConsumable left, ToolOrConsumable right) => !left.Equals(right);
  }

  /// <summary>
  /// Reference type wrapping one generic upgrade model. Two Tools are equal when their models are
  /// equal.
  /// </summary>
  public class Tool : IEquatable<Tool> {
    public readonly UpgradeModel<UpgradeDataWithVisual, LevelData<UpgradeDataWithVisual>> upgradeModel;

    public static implicit operator Tool(
      UpgradeModel<UpgradeDataWithVisual, LevelData<UpgradeDataWithVisual>> upgradeModel
    ) => new Tool(upgradeModel);

    public Tool(UpgradeModel<UpgradeDataWithVisual, LevelData<UpgradeDataWithVisual>> upgradeModel) {
      this.upgradeModel = upgradeModel;
    }

    public override string ToString() => $"Tool(upgradeModel: {upgradeModel})";

    /// <summary>
    /// A null model hashes to 0. Otherwise the hash is the model's own hash, since the seed term is
    /// zero.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        return (0 * 397) ^ (upgradeModel == null ? 0 : upgradeModel.GetHashCode());
      }
    }

    public bool Equals(Tool other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return upgradeModel.Equals(other.upgradeModel);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is Tool && Equals((Tool) obj);
    }

    /// <summary>
    /// The static object.Equals gives true for two nulls and false for one null. Otherwise it calls
    /// the overridden Equals, so == never throws on null operands.
    /// </summary>
    public static bool operator ==(Tool left, Tool right) => Equals(left, right);
    public static bool operator !=(Tool left, Tool right) => !Equals(left, right);
  }

  /// <summary>
  /// Lets the payload type be inferred from the argument instead of being written out.
  /// </summary>
  public static class WithBlockType {
    public static WithBlockType<A> a<A>(A a, BlockType blockType) => new WithBlockType<A>(a, blockType);
  }

  [PublicAPI]
  public class WithBlockType<A> : IEquatable<WithBlockType<A>> {
    public readonly A a;
    public readonly BlockType blockType;

    public WithBlockType<B> withA<B>(B a) => new WithBlockType<B>(a, blockType);

    public WithBlockType(A a, BlockType blockType) {
      this.a = a;
      this.blockType = blockType;
    }

    public override string ToString() => $"WithBlockType(a: {a}, blockType: {blockType})";

    /// <summary>
    /// Combines both hashes: a hash of 1 and a block type hash of 2 give (1 * 397) ^ 2 = 399. A
    /// null part counts as 0.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        return (((0 * 397) ^ (ReferenceEquals(
                  null, a) ? 0 : a.GetHashCode())) * 397)
               ^ (blockType == null ? 0 : blockType.GetHashCode());
      }
    }

    public bool Equals(WithBlockType<A> other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both the payload and the block type must match for two instances to be equal.
      return a.Equals(other.a) && blockType.Equals(other.blockType);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is WithBlockType<A> && Equals((WithBlockType<A>) obj);
    }

    /// <summary>
    /// Uses the static object.Equals in the same way as Tool, so null operands are handled before
    /// the overridden Equals runs.
    /// </summary>
    public static bool operator ==(WithBlockType<A> left, WithBlockType<A> right) => Equals(left, right);
    public static bool operator !=(WithBlockType<A> left, WithBlockType<A> right) => !Equals(left, right);
  }

  
  
}
