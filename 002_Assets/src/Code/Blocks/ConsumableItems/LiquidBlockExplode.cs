/*
 * When placed, a liquid bomb block reads how many liquid blocks to spawn and in what radius from
 * the current upgrade level of the water or lava bomb. It then starts a coroutine that waits an
 * optional delay and places liquid blocks at randomly chosen free cells around it, inside the play
 * zone. Finally it fires the onStart events.
 */
using System.Collections;
using Assets.modules.code_events;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using Code.AssetSwappers;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
    public class LiquidBlockExplode : Block {
        [UnityEngine.SerializeField] private ExplosionType _type;
        [UnityEngine.SerializeField, NotNull] private LiquidBlock liquidBlock;
        [UnityEngine.SerializeField, UnityEngine.Range(0f, 10f)] private float delayBeforeStart;
        [SerializeField, NotNull, CreateDerived] private CodeEvent[] onStart = CodeEvent.empty;

        public enum ExplosionType : byte { Lava, Water }
        
        protected override void invokeOnPlaced(BlockGridManager gridManager, MinecraftUpgradeModels models) {
            base.invokeOnPlaced(gridManager, models);
            
            var water = type == ExplosionType.Water;
            var lava = type == ExplosionType.Lava;
            // (water || lava).opt(water) holds isWater when the type is one of the two members and
            // is empty otherwise. fold then uses the bomb upgrade data for a known type, or logs
            // an error and falls back to quantity 5 and radius 6.
            var (quantity, radius) = (
                (water || lava).opt(water)
               .fold(() => {
                    Log.d.error($"Unhandled {nameof(LiquidBlockExplode)} of type {type}");
                    return F.t(5u, 6u);
                }, isWater => {
                    var data = isWater ? models.consumables.waterBomb : models.consumables.lavaBomb;
                    var bombUpgradeData = data.a.currentLevel.value.data;
                    return F.t(bombUpgradeData.amountSpawnedFromExplosion, bombUpgradeData.explosionRadius);
                }));
            // The quantity is read as uint and cast to int for the coroutine.
            StartCoroutine(startSpawning(gridManager, (int) quantity, radius));
        }
        
        IEnumerator startSpawning(BlockGridManager grid, int quantity, uint radius) {
            if (delayBeforeStart > 0)
                yield return new WaitForSeconds(delayBeforeStart);
            // New GameObject that groups all blocks spawned by this explosion.
            var parent = new GameObject("Water Explosion Parts");
            var rng = Rng.now;
            // Takes the cells around the bomb's grid position within the radius, keeps those
            // inside the play zone and not occupied, picks quantity of them at random with an Rng
            // from Rng.now, and converts each to a world position.
            foreach (var pos in grid.worldToGridPos(transform.position).around(radius)
                                    .Where(p => grid.minecraftPlayZone.insideZone(p) && !grid.isPositionTaken(p))
                                    .takeRandomly(quantity, ref rng)
                                    .Select(BlockGridData.gridToWorldPos)) {
                Instantiate(liquidBlock, pos, Quaternion.identity, parent.transform);
            }

            // Fires after the blocks have been instantiated, and after the optional delay.
            onStart.invoke();
        }

        public ExplosionType type => _type;
    }
}
