using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Tween;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.eases;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  /// <summary>
  /// A placed item that steps cell by cell in a fixed direction, destroying the blocks in its path
  /// until it reaches its limit, hits a block that cannot be destroyed or leaves the play zone.
  /// </summary>
  public class BlockAnihilator : Block {
    public enum Type : byte { Drill, Rocket }

    [SerializeField] private Type _type;
    public Type type => _type;

    [SerializeField, NotNull] private Block block;

    /// <summary>Destroyed block target will be next block in step direction</summary>
    [SerializeField] [Range(-1, 1)] private int stepDirectionX;
    /// <summary>
    /// Both directions are limited to -1..1, so each step is one cell. When both are nonzero, the
    /// step is diagonal.
    /// </summary>
    [SerializeField] [Range(-1, 1)] private int stepDirectionY;
    [SerializeField] [Range(0, 60)] private float selfDestroyDuration;
    [SerializeField] [Range(0, 60)] private float delayBeforeStart;
    [SerializeField] [Range(0, 60)] private float moveThroughAirDurationPerBlock = 0.5f;
    [SerializeField] private SerializedEase ease = new SerializedEase(SimpleSerializedEase.Default);
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] onTargetBlockDestroy = CodeEvent.empty;
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] onSelfDestroy = CodeEvent.empty;
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] onTargetBlockHit = CodeEvent.empty;

    protected override void invokeOnPlaced(
      BlockGridManager gridManager, MinecraftUpgradeModels models
    ) {
      base.invokeOnPlaced(gridManager, models);

      var isDrill = type == Type.Drill;
      var isRocket = type == Type.Rocket;
      // opt(isDrill) gives None for any other type, which logs an error and falls back to 3 blocks
      // and 2.5 s. Otherwise the bool picks between drill and rocket data.
      var (amountOfBlocksToDestroy, timeToWaitBeforeDestroyingBlock) = (isDrill || isRocket).opt(isDrill).fold(
          () => {
            Log.d.error($"Unhandled {nameof(BlockAnihilator)} of type {type}");
            return F.t(3u, Duration.fromSeconds(2.5f));
          },
          drill => {
            // The level is read once at placement, so later upgrades do not change an item that is
            // already moving.
            var data = (drill ? models.consumables.drill : models.consumables.rocket).a.currentLevel.value.data;
            return F.t(data.amountOfBlocksToDestroyInItsWay, data.timeToWaitBeforeEachBlock);
          }
        );

      StartCoroutine(moveBlock(gridManager, amountOfBlocksToDestroy, timeToWaitBeforeDestroyingBlock));
    }

    /// <param name="timeToWaitBeforeDestroyingBlock">Time destroy one block (in seconds)</param>
    /// <param name="amountOfBlocksToDestroy">How many blocks will be destroyed</param>
    private System.Collections.IEnumerator moveBlock(
      BlockGridManager grid, 
      uint amountOfBlocksToDestroy,
      Duration timeToWaitBeforeDestroyingBlock
    ) {
      if (delayBeforeStart > 0) {
        yield return new WaitForSeconds(delayBeforeStart);
      }
      
      var destroyedBlocksCount = 0;
      // Each wait is created once and reused on every step.
      var wait = new WaitForSeconds(timeToWaitBeforeDestroyingBlock.seconds);
      var waitForMoveThroughAirAnimation = new WaitForSeconds(moveThroughAirDurationPerBlock);

      // Only destroyed blocks count towards the limit. Empty cells inside the play zone are crossed
      // without counting.
      while (destroyedBlocksCount < amountOfBlocksToDestroy) {
        // The target is worked out from the block's current position, so each move must finish
        // before the next iteration. That is why every move lasts exactly as long as the wait that
        // follows it.
        var blockGridPos = grid.
                             worldToGridPos(block.gameObject.transform.position) 
                           + new Point2D(stepDirectionX, stepDirectionY)
                           ;

        if (grid.getBlock(blockGridPos).valueOut(out var blockToDestroy)) {
          onTargetBlockHit.invoke();
          
          // The hit event has already fired. An indestructible block stops the run, and the item
          // then self-destroys.
          if (!blockToDestroy.blockType.destroyable) break;
          
          blockToDestroy.onBlockMinedEvent.invoke();
          Destroy(blockToDestroy.gameObject);
          onTargetBlockDestroy.invoke();

          destroyedBlocksCount++;
            
          block.moveTo(blockGridPos, grid, timeToWaitBeforeDestroyingBlock.seconds, ease.ease);
          yield return wait;
        } else {
          // An empty cell outside the play zone ends the run: the item has left the grid.
          if (!grid.minecraftPlayZone.insideZone(blockGridPos)) break;
          block.moveTo(blockGridPos, grid, moveThroughAirDurationPerBlock, Eases.linear);
          yield return waitForMoveThroughAirAnimation;
        }
      }

      onSelfDestroy.invoke();

      // A selfDestroyDuration of 0 removes the object at the end of this frame. Larger values
      // leave time for self-destroy effects.
      Destroy(gameObject, selfDestroyDuration);
    }
  }
}
