using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// The grid of a mining level. Every enabled Block joins it at its cell and leaves it when
  /// disabled or destroyed. Moving blocks (sand, liquid) fall one cell a tick inside the play
  /// zone, liquid also flows sideways; a block that moves onto a black hole's cell falls into it.
  /// Block streams drop a new block every spawnTime while their cell is free. Neighbours that
  /// meet run their interactions. When the grid goes, the creature spawners' creatures go too.
  /// </summary>
  public class BlockGridManager : MonoBehaviour, IMB_OnDestroy {
    public class BlockGridManagerArgs {
      public readonly float liquidMoveTickSeconds, sandMoveTickSeconds;
      public readonly CreatureSpawner[] creatureSpawners;
      public readonly ActiveInstanceTracker<Block> blockInstances;
      public readonly ActiveInstanceTracker<BlackHole> blackholeInstances;
      public readonly ActiveInstanceTracker<BlockStream> blockStreamInstances;

      public BlockGridManagerArgs(
        float liquidMoveTickSeconds, float sandMoveTickSeconds, CreatureSpawner[] creatureSpawners,
        ActiveInstanceTracker<Block> blockInstances, ActiveInstanceTracker<BlackHole> blackholeInstances,
        ActiveInstanceTracker<BlockStream> blockStreamInstances
      ) {
        this.liquidMoveTickSeconds = liquidMoveTickSeconds;
        this.sandMoveTickSeconds = sandMoveTickSeconds;
        this.creatureSpawners = creatureSpawners;
        this.blockInstances = blockInstances;
        this.blackholeInstances = blackholeInstances;
        this.blockStreamInstances = blockStreamInstances;
      }
    }

    static readonly Point2D up = new Point2D(0, 1), right = new Point2D(1, 0),
      down = new Point2D(0, -1), left = new Point2D(-1, 0);

    readonly DisposableTracker tracker = new DisposableTracker();
    ActiveInstanceTracker<BlackHole> blackHoles = BlackHole.instances;
    CreatureSpawner[] creatureSpawners = new CreatureSpawner[0];
    /// <summary>The spawning of each enabled stream, stopped when the stream is disabled.</summary>
    readonly Dictionary<BlockStream, IDisposable> streams = new Dictionary<BlockStream, IDisposable>();

    public BlockGridData data { get; } = new BlockGridData();
    /// <summary>The bounding box of the blocks the level starts with; moving blocks stay inside.</summary>
    public MinecraftPlayZone minecraftPlayZone { get; private set; }

    /// <summary>
    /// Takes in the blocks enabled now, sets the play zone from them and starts the ticks.
    /// </summary>
    public void init(BlockGridManagerArgs args) {
      blackHoles = args.blackholeInstances;
      creatureSpawners = args.creatureSpawners;
      args.blockInstances.track(tracker, onBlockEnabled, onBlockDisabled);
      minecraftPlayZone = MinecraftPlayZone.createZone(data.blocksWithPosition.ToImmutableList());
      tracker.track(ASync.EveryXSeconds(args.liquidMoveTickSeconds, this, () => {
        moveBlocks(b => b is LiquidBlock, args.liquidMoveTickSeconds);
        return true;
      }));
      tracker.track(ASync.EveryXSeconds(args.sandMoveTickSeconds, this, () => {
        moveBlocks(b => b.isMovingBlock && !(b is LiquidBlock), args.sandMoveTickSeconds);
        return true;
      }));
      args.blockStreamInstances.track(tracker, stream => streams[stream] =
        ASync.EveryXSeconds(stream.spawnTime, stream, () => {
          if (!isPositionTaken(worldToGridPos(stream.transform.position))) stream.spawnBlock();
          return true;
        }),
        stream => {
          if (streams.TryGetValue(stream, out var spawning)) spawning.Dispose();
          streams.Remove(stream);
        }
      );
    }

    /// <summary>The level is over: its ticks stop and the spawners' creatures go with it.</summary>
    public void OnDestroy() {
      tracker.Dispose();
      foreach (var spawning in streams.Values) spawning.Dispose();
      foreach (var spawner in creatureSpawners) if (spawner) spawner.killCreatures();
    }

    void onBlockEnabled(Block block) {
      var pos = worldToGridPos(block.transform.position);
      if (addBlockToGrid(pos, block)) {
        block.blockAddedToManager(this);
        interactWithNeighbours(block, pos);
      }
    }

    void onBlockDisabled(Block block) {
      var pos = worldToGridPos(block.transform.position);
      // The block may have been moved away already; only its own cell is freed.
      if (getBlock(pos).exists(b => b == block)) removeBlock(pos);
    }

    public Point2D worldToGridPos(Vector3 position) => BlockGridData.worldToGridPos(position);
    public Option<Block> getBlock(Point2D point) => data.getBlock(point);
    public bool isPositionTaken(Point2D point) => data.isPositionTaken(point);
    public bool isPositionTakenByLiquid(Point2D point) => getBlock(point).exists(b => b is LiquidBlock);
    public void removeBlock(Point2D point) => data.removeBlock(point);
    public bool addBlockToGrid(Point2D point, Block block) => data.addBlockToGrid(point, block);

    bool isFree(Point2D point) => minecraftPlayZone.insideZone(point) && !isPositionTaken(point);

    /// <summary>
    /// Lower rows move first, so a falling column moves together. Liquid that cannot fall flows
    /// sideways, the way its pressure points first, but only off a ledge (the cell below the side
    /// is free) or while it rests on liquid, so a pool spreads until flat and then stays.
    /// </summary>
    void moveBlocks(Fn<Block, bool> which, float duration) {
      var moving = data.blocksWithPosition.Where(bwp => which(bwp.block))
        .OrderBy(bwp => bwp.position.y).ToArray();
      foreach (var bwp in moving) {
        var block = bwp.block;
        if (!block || block.movedThisFrame) continue;
        var pos = bwp.position;
        if (isFree(pos + down)) { move(block, pos + down, duration); continue; }
        var liquid = block as LiquidBlock;
        if (!liquid) continue;
        var onLiquid = isPositionTakenByLiquid(pos + down);
        bool canFlow(Point2D side) => isFree(side) && (onLiquid || isFree(side + down));
        var rightFirst = liquid.pressure == LiquidBlock.Pressure.ToRight;
        if (!rightFirst && canFlow(pos + left)) flow(liquid, pos + left, LiquidBlock.Pressure.ToLeft, duration);
        else if (canFlow(pos + right)) flow(liquid, pos + right, LiquidBlock.Pressure.ToRight, duration);
        else if (rightFirst && canFlow(pos + left)) flow(liquid, pos + left, LiquidBlock.Pressure.ToLeft, duration);
        else liquid.pressure = LiquidBlock.Pressure.None;
      }
    }

    void flow(LiquidBlock liquid, Point2D to, LiquidBlock.Pressure pressure, float duration) {
      liquid.pressure = pressure;
      move(liquid, to, duration);
    }

    void move(Block block, Point2D to, float duration) {
      if (blackHoles.active.Any(hole => hole && worldToGridPos(hole.transform.position) == to)) {
        Destroy(block.gameObject);
        return;
      }
      block.moveTo(to, this, duration, Eases.linear);
      interactWithNeighbours(block, to);
    }

    void interactWithNeighbours(Block block, Point2D pos) {
      interact(block, pos + up, Block.InteractionSide.Top);
      interact(block, pos + right, Block.InteractionSide.Right);
      interact(block, pos + down, Block.InteractionSide.Bottom);
      interact(block, pos + left, Block.InteractionSide.Left);
    }

    static void interact(Block block, Option<Block> neighbourOpt, Block.InteractionSide side) {
      foreach (var neighbour in neighbourOpt) {
        block.interactWith(neighbour.blockType, side);
        neighbour.interactWith(block.blockType, side.inverse());
      }
    }

    void interact(Block block, Point2D neighbourPos, Block.InteractionSide side) =>
      interact(block, getBlock(neighbourPos), side);
  }
}
