/*
 * Gathers the upgrade models of the consumables into one object that its constructor fills once
 * and nothing changes after, since every field is read-only. Each model comes wrapped with a block
 * type, and its data and priced data types decide which upgrade values it carries; two pairs of
 * consumables share those types.
 */
namespace Code.Blocks.MinecraftUpgradables {
  /// <summary>
  /// The upgrade model of every consumable, each tied to the block it places.
  /// </summary>
  public class Consumables {
    public readonly WithBlockType<UpgradeModel<TntUpgradeData, TntUpgradeDataWithPrice>> tnt;
    public readonly WithBlockType<UpgradeModel<NukeUpgradeData, NukeUpgradeDataWithPrice>> nuke;
    /// <summary>
    /// The water and lava bombs use the same item bomb data types, so only the values each model
    /// holds tell them apart.
    /// </summary>
    public readonly WithBlockType<UpgradeModel<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice>> waterBomb, lavaBomb;
    public readonly WithBlockType<UpgradeModel<GoldenDuckUpgradeData, GoldenDuckUpgradeDataWithPrice>> goldenDuck;
    public readonly WithBlockType<UpgradeModel<CreatureSpawnerUpgradeData, CreatureSpawnerUpgradeDataWithPrice>> creatureSpawner;
    /// <summary>
    /// The drill shares the rocket's data types instead of having its own.
    /// </summary>
    public readonly WithBlockType<UpgradeModel<RocketUpgradeData, RocketUpgradeDataWithPrice>> rocket, drill;
    public readonly WithBlockType<UpgradeModel<SpongeUpgradeData, SpongeUpgradeDataWithPrice>> sponge;
    public readonly WithBlockType<UpgradeModel<TurretUpgradeData, TurretUpgradeDataWithPrice>> turret;
    public readonly WithBlockType<UpgradeModel<LaserUpgradeData, LaserUpgradeDataWithPrice>> laser;

    /// <summary>
    /// Arguments are matched by position. The two bombs share one type, and so do rocket and drill,
    /// so swapping either pair still compiles but gives each one the other's model.
    /// </summary>
    public Consumables(
      WithBlockType<UpgradeModel<TntUpgradeData, TntUpgradeDataWithPrice>> tnt,
      WithBlockType<UpgradeModel<NukeUpgradeData, NukeUpgradeDataWithPrice>> nuke,
      WithBlockType<UpgradeModel<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice>> waterBomb,
      WithBlockType<UpgradeModel<ItemBombUpgradeData, ItemBombUpgradeDataWithPrice>> lavaBomb,
      WithBlockType<UpgradeModel<GoldenDuckUpgradeData, GoldenDuckUpgradeDataWithPrice>> goldenDuck,
      WithBlockType<UpgradeModel<CreatureSpawnerUpgradeData, CreatureSpawnerUpgradeDataWithPrice>> creatureSpawner,
      WithBlockType<UpgradeModel<RocketUpgradeData, RocketUpgradeDataWithPrice>> rocket,
      WithBlockType<UpgradeModel<RocketUpgradeData, RocketUpgradeDataWithPrice>> drill,
      WithBlockType<UpgradeModel<SpongeUpgradeData, SpongeUpgradeDataWithPrice>> sponge,
      WithBlockType<UpgradeModel<TurretUpgradeData, TurretUpgradeDataWithPrice>> turret,
      WithBlockType<UpgradeModel<LaserUpgradeData, LaserUpgradeDataWithPrice>> laser
    ) {
      this.tnt = tnt;
      this.nuke = nuke;
      this.waterBomb = waterBomb;
      this.lavaBomb = lavaBomb;
      this.goldenDuck = goldenDuck;
      this.creatureSpawner = creatureSpawner;
      this.rocket = rocket;
      this.drill = drill;
      this.sponge = sponge;
      this.turret = turret;
      this.laser = laser;
    }
  }
}
