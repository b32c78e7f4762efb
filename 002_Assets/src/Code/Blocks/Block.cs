/*
 * Block is a grid tile component that registers itself with a static tracker of active instances
 * and fires inspector-configured events and effects when it is placed, when nothing sits above it
 * and when a neighbour of a listed type touches a listed side. It moves and swaps blocks inside a
 * BlockGridManager. The grid entries change at once, while the visible sprite parent is tweened
 * from the old cell to the new one. One optional tween is kept in _animation; a new move and
 * OnDisable stop it first.
 */
using System;
using System.Linq;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Time = UnityEngine.Time;

namespace Code.Blocks {
  public static class InteractionSideExts {
    /// <summary>
    /// True only when every bit of what is also set in where: where = Top|Left (0b1001) contains
    /// Top (0b0001), but not Top|Right (0b0011).
    /// </summary>
    public static bool contains(this Block.InteractionSide where, Block.InteractionSide what) =>
      (where & what) == what;

    /// <summary>
    /// Only a single side has an opposite; a combined value such as Top|Left falls to default and
    /// throws.
    /// </summary>
    public static Block.InteractionSide inverse(this Block.InteractionSide interaction) {
      switch (interaction) {
        case Block.InteractionSide.Top: return Block.InteractionSide.Bottom;
        case Block.InteractionSide.Right: return Block.InteractionSide.Left;
        case Block.InteractionSide.Bottom: return Block.InteractionSide.Top;
        case Block.InteractionSide.Left: return Block.InteractionSide.Right;
        default: throw new ArgumentOutOfRangeException(nameof(interaction));
      }
    }
  }

  [SelectionBase]
  public class Block : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    [Flags]
    public enum InteractionSide : byte {
      /// <summary>
      /// One bit per side lets a single Interaction accept any combination of sides.
      /// </summary>
      Top = 0b0001, Right = 0b0010, Bottom = 0b0100, Left = 0b1000
    }

    protected enum Tab {
      Block, References, Events, Effects, Interactions
    }

    [SerializeField, NotNull, Tab(Tab.Block)] BlockType _blockType;
    [SerializeField, NotNull, Tab(Tab.References), FormerlySerializedAs("spritesParent")]
    Transform _spritesParent;
    [SerializeField, Tab(Tab.References), NotNull, NonEmpty, FormerlySerializedAs("spriteRenderers")]
    SpriteRenderer[] _spriteRenderers;

    [SerializeField, Tab(Tab.Events), CreateDerived] CodeEvent[] onBlockPlacedEvt = CodeEvent.empty;
    [SerializeField, Tab(Tab.Events), CreateDerived] CodeEvent[] noBlockOnTopEvt = CodeEvent.empty;

    [SerializeField, Tab(Tab.Events), CreateDerived, FormerlySerializedAs("onBlockMinedEvent")]
    CodeEvent[] _onBlockMinedEvent = CodeEvent.empty;

    [SerializeField, Tab(Tab.Events), CreateDerived]
    CodeEvent[] _onBlockMinedWhenInventoryFull = CodeEvent.empty;

    [SerializeField, Tab(Tab.Events), CreateDerived]
    CodeEvent[] _onBlockMinedWhenAddedToInventory = CodeEvent.empty;
    /// <summary>
    /// Cleared while an inventory-full effect is playing, so repeated calls don't stack effects; it
    /// is set again after the effect's duration.
    /// </summary>
    bool _canInvokeInventoryEffect = true;

    [SerializeField, Tab(Tab.Effects)] UnityOptionBlockEffect onPlacedEffect;
    [SerializeField, Tab(Tab.Interactions)] Interaction[] interactions;
    [NonSerialized] public float damage;

    [Serializable]
    class Interaction {
      [SerializeField, Inspect, Enum(true), FormerlySerializedAs("interactionSide")]
      InteractionSide _interactionSide =
        InteractionSide.Top | InteractionSide.Right | InteractionSide.Bottom | InteractionSide.Left;

      [SerializeField, NotNull, CreateDerived, FormerlySerializedAs("evt")] 
      CodeEvent[] _evt = CodeEvent.empty;
      [SerializeField, FormerlySerializedAs("type")] BlockType[] types;
      [SerializeField, FormerlySerializedAs("effect")] UnityOptionBlockEffect _effect;
      /// <summary>
      /// Frame of the last interact call, so each interaction fires at most once per frame however
      /// many neighbours trigger it.
      /// </summary>
      int lastInteractionFrame;

      /// <summary>
      /// The value starts at 0, so an interaction can fire on any frame but the first.
      /// </summary>
      public bool canInteract => lastInteractionFrame != Time.frameCount;
      public void interact(Vector3 blockPosition) {
        lastInteractionFrame = Time.frameCount;
        _evt.invoke();
        foreach (var fx in _effect.value) Instantiate(fx, blockPosition, Quaternion.identity);
      }

      public bool isItTypeOf(BlockType type) {
        foreach (var blockType in types) {
          if (blockType == type) {
            return true;
          }
        }

        return false;
      }

      public InteractionSide interactionSide => _interactionSide;
    }

    public virtual bool isMovingBlock => false;

    [HideInInspector] public static readonly ActiveInstanceTracker<Block> instances =
      new ActiveInstanceTracker<Block>();

    public void OnEnable() => instances.onEnable(this);

    public void blockAddedToManager(BlockGridManager gridManager) {
      if (noBlockOnTopEvt.isSet()) {
        // The check runs one frame later, after the grid may have changed; if the block was
        // destroyed in between, `!this` skips it.
        ASync.NextFrame(() => {
          if (!this) return;
          if (isBlockOnTopFree(gridManager)) {
            noBlockOnTopEvt.invoke();
          }
        });
      }
    }

    public virtual void OnDisable() {
      stopAnimations();
      instances.onDisable(this);
    }

    void stopAnimations() {
      foreach (var anim in _animation) anim.stop();
    }

    bool isBlockOnTopFree(BlockGridManager grid) {
      var gridPos = grid.worldToGridPos(transform.position);
      // The cell directly above: for a block at (3,4) this checks (3,5).
      var toCheck = new Point2D(gridPos.x, gridPos.y + 1);
      return !grid.isPositionTaken(toCheck);
    }

    public void setOrderInLayer(Point2D position) {
      // Sorting order is x + y, so (2,3) draws at 5, above (1,3) at 4; cells on the same diagonal
      // share an order.
      var orderInLayer = position.x + position.y;
      foreach (var sr in _spriteRenderers) sr.sortingOrder = orderInLayer;
    }

    public BlockType blockType => _blockType;

    /// <summary>
    /// Runs every interaction whose side mask includes side and whose type list holds other, unless
    /// it already fired this frame.
    /// </summary>
    public void interactWith(BlockType other, InteractionSide side) {
      foreach (var interaction in interactions) {
        if (interaction.interactionSide.contains(side) && interaction.isItTypeOf(other)
            && interaction.canInteract
        ) {
          interaction.interact(transform.position);
        }
      }
    }

    /// <summary>
    /// This overload drops tryToPutInInventory and forwards; subclasses can override it to use the
    /// inventory callback.
    /// </summary>
    public virtual void invokeOnPlaced(
      BlockGridManager gridManager, MinecraftUpgradeModels models,
      Fn<BlockType, bool> tryToPutInInventory
    ) => invokeOnPlaced(gridManager, models);

    protected virtual void invokeOnPlaced(BlockGridManager gridManager, MinecraftUpgradeModels models) {
      onBlockPlacedEvt.invoke();
      var pos = transform.position;
      foreach (var prefab in onPlacedEffect.value) {
        var effect = Instantiate(prefab, pos, Quaternion.identity, transform);
        initBlockEffect(effect, spritesParent);
      }
    }

    /// <summary>
    /// Each frame the block's sprite parent copies the effect's scale, so the effect's animation
    /// squashes the block; when the effect ends the scale goes back to one. The coroutine runs on
    /// the effect, not on the block.
    /// </summary>
    static void initBlockEffect(BlockEffect backing, Transform blockParent) {
      var effectTransform = backing.transform;
      backing.StartCoroutine(ASync.everyFrameEnumerator(() => blockParent.localScale = effectTransform.localScale));
      backing.onEffectEnd += () => blockParent.localScale = Vector3.one;
    }

    public Transform spritesParent => _spritesParent;

    public CodeEvent[] onBlockMinedEvent => _onBlockMinedEvent;
    public CodeEvent[] onBlockMinedWhenInventoryFull => _onBlockMinedWhenInventoryFull;
    public CodeEvent[] onBlockMinedWhenAddedToInventory => _onBlockMinedWhenAddedToInventory;

    public void tryToInvokeInventoryIsFullEffect(BlockEffect inventoryIsFullEffect) {
      if (_canInvokeInventoryEffect) {
        _canInvokeInventoryEffect = false;
        var effect =
          Instantiate(inventoryIsFullEffect, transform.position, Quaternion.identity);
        initBlockEffect(effect, spritesParent);
        // Re-enabled after the effect's duration on Unity's time scale; the delay is tied to this
        // block.
        ASync.WithDelay(effect.duration, () => _canInvokeInventoryEffect = true, this, TimeScale.Unity);
      }
    }

    int lastMoveFrame;
    public void moveOrSwap(Point2D newPos, BlockGridManager grid, float duration) {
      var blockAtPos = grid.getBlock(newPos);
      // An occupied target cell turns the move into a swap with its occupant; both paths use a
      // linear ease.
      if (blockAtPos.isSome) swap(blockAtPos.__unsafeGetValue, grid, duration, Eases.linear);
      else moveTo(newPos, grid, duration, Eases.linear);
    }
    public bool movedThisFrame => lastMoveFrame == Time.frameCount;

    public void moveTo(Point2D newPos, BlockGridManager grid, float duration, Ease ease) {
      // Stamped so movedThisFrame reports true for the rest of this frame.
      lastMoveFrame = Time.frameCount;
      var oldPos = grid.worldToGridPos(transform.position);
      // Old cell is cleared before the block is added at newPos, and only the sprite parent is
      // animated.
      grid.removeBlock(oldPos);
      grid.addBlockToGrid(newPos, this);
      animateVisualPosition(oldPos, newPos, duration, ease);
    }

    Option<TweenManager> _animation;

    void animateVisualPosition(Point2D from, Point2D to, float duration, Ease ease) {
      // Any running tween is stopped first so two tweens don't drive the sprite parent at once.
      stopAnimations();
      _animation =
        Tweener
          .tweenPosition(
            spritesParent.transform, BlockGridData.gridToWorldPos(from),
            BlockGridData.gridToWorldPos(to), ease, duration
          ).managed()
          .play(true).some();
    }

    public void swap(Block other, BlockGridManager grid, float duration, Ease ease) {
      var myPos = grid.worldToGridPos(transform.position);
      var otherPos = grid.worldToGridPos(other.transform.position);
      // Both cells are cleared before either block is re-added, so neither add lands on a cell
      // still held by the other block.
      grid.removeBlock(myPos);
      grid.removeBlock(otherPos);

      grid.addBlockToGrid(otherPos, this);
      grid.addBlockToGrid(myPos, other);
      // Each block tweens its own sprite parent in the opposite direction over the same duration
      // and ease.
      animateVisualPosition(myPos, otherPos, duration, ease);
      other.animateVisualPosition(otherPos, myPos, duration, ease);
    }
  }
}
