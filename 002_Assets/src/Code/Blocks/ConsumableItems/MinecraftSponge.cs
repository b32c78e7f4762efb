/*
 * When placed, a sponge block fires its onPlace events and then sucks in every liquid block within
 * the radius set by the sponge's current upgrade level. Each liquid block's sprites are moved
 * under a temporary parent and the block itself is destroyed. The sprites tween to the sponge's
 * cell while shrinking to zero, all together in one parallel timeline. When that timeline ends,
 * the temporary parent and the sprites under it are destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.modules.code_events;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using Code.AssetSwappers;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using GameObject = UnityEngine.GameObject;

namespace Code.Blocks.ConsumableItems {
    public class MinecraftSponge : Block {
        [SerializeField, CreateDerived]
        private CodeEvent[] onPlace = CodeEvent.empty;
        /// <summary>
        /// Each liquid block gets its own duration, drawn at random from this range.
        /// </summary>
        [SerializeField, Help(HelpType.Info, "Don't set 'from' value higher than 'to'")]
        private FRange suctionDuration;

        TweenManager tweenManager;

        protected override void invokeOnPlaced(BlockGridManager gridManager, MinecraftUpgradeModels models) {
            base.invokeOnPlaced(gridManager, models);
            onPlace.invoke();
            
            // Holds the sprites of the absorbed blocks, so they outlive the blocks and are removed
            // together when the animation ends.
            var spriteParent = new GameObject("Sprite parents of liquid blocks");

            // The end handler is subscribed with this sponge's gameObject passed in alongside it.
            TweenTimeline.parallelEnumerable(
                    animations(spriteParent, gridManager.worldToGridPos(transform.position), gridManager,
                               models.consumables.sponge.a.currentLevel.value.data.blockSuctionRadius)
                )
               .build()
               .managed()
               .play()
               .onEnd
               .subscribe(gameObject, _ => Destroy(spriteParent));
        }

        /// <summary>
        /// Lazy iterator. Reparenting and Destroy run as the timeline builder walks it, so each
        /// block is destroyed while its sprites, already moved under spriteParent, stay alive to be
        /// animated.
        /// </summary>
        IEnumerable<TweenTimelineElement> animations(GameObject spriteParent, Point2D startPos, BlockGridManager grid, uint radius) {
            foreach (var block in getBlocks(startPos, grid, radius)) {
                block.spritesParent.SetParent(spriteParent.transform);
                // Movement and scale tweens share one duration, so a block's sprites reach the
                // target just as they vanish.
                var suctionTime = suctionDuration.random;
                var blockPos = block.transform.position;
                // Moves from the block's world position to the center of the sponge's grid cell
                // with a sine-in ease.
                yield return Tweener.tweenPosition(block.spritesParent.transform, blockPos, BlockGridData.gridToWorldPos(startPos), Eases.sineIn,
                                                   suctionTime);
                yield return Tweener.tweenScale(block.spritesParent.transform, block.spritesParent.localScale,
                                                Vector3.zero, Eases.sineIn, suctionTime);
                Destroy(block.gameObject);
            }
            
        }

        /// <summary>
        /// Scans cells within the radius of the sponge's cell, keeps those occupied by liquid, and
        /// collects the block at each through grid.getBlock.
        /// </summary>
        IEnumerable<Block> getBlocks(Point2D startPos, BlockGridManager grid, uint radius) => startPos.around(radius)
                                                                                                      .Where(grid.isPositionTakenByLiquid)
                                                                                                      .collect(grid.getBlock);
    }
}
