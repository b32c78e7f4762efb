/*
 * A block that, once placed, clones one random creature from the upgrade roster at its position,
 * then destroys itself.
 */
using Code.Blocks.ConsumableItems;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  public class SingleRandomCreatureSpawn : Block {
    protected override void invokeOnPlaced(
      BlockGridManager gridManager,
      MinecraftUpgradables.MinecraftUpgradeModels models
    ) {
      // Base placement handling runs before the spawn and the self-destruction.
      base.invokeOnPlaced(gridManager, models);
      var rng = Rng.now;
      models.creatureSpawnRoster.value.random(ref rng).clone(transform.position);
      Destroy(gameObject);
    }
  }
}
