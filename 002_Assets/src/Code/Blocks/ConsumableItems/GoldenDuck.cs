/*
 * Acts only as a placement trigger: it spawns the golden duck prefab at its own position, sets it
 * up with the egg count and spawn rate of the golden duck's current upgrade level, and then
 * destroys itself.
 */
using Assets.Blocks.ConsumableItems;
using com.beltelor.TLPLib.Extensions;
using Code.Blocks.MinecraftUpgradables;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  public class GoldenDuck : Block {
    [SerializeField, NotNull]
    private GoldenDuckBehaviourPrefab goldenDuck;

    protected override void invokeOnPlaced(
      BlockGridManager gridManager, MinecraftUpgradeModels models
    ) {
      base.invokeOnPlaced(gridManager, models);

      var instance = goldenDuck.prefab.clone(transform.position);

      var upgradeData = (GoldenDuckUpgradeData)models.consumables.goldenDuck.a.currentLevel.value.data;
      instance.init(upgradeData.eggsToSpawn, upgradeData.spawnRate);
      
      Destroy(gameObject);
    }
  }
}
