/*
 * Runs a scripted tutorial. When a wheel or body collider enters the trigger, controls are
 * disabled and the Mining state begins. In that state a pointer is shown over each designated
 * block while it may be mined. Once the chained destroy events of those blocks complete, an
 * optional placing tutorial runs if the inventory holds enough of each mined type. Completion then
 * fires the events and re-enables controls. The reactive state gates canMineBlock and
 * canPlaceBlock, and Dispose releases every subscription through the shared tracker.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using static Assets.Code.Screens.PlayUI.MinecraftPlayUI.Init;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components.Forwarders;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  public class BlockMiningTutorial : MonoBehaviour {
    public class Init : IDisposable {
      private readonly BlockMiningTutorial backing;
      private readonly Option<BlockPlacingTutorial.Init> maybeBlockPlacingTutorial;
      public IRxVal<State> state => _state;
      private readonly DisposableTracker tracker = new DisposableTracker();
      private readonly IRxRef<State> _state = RxRef.a(State.NotStarted);

      public void Dispose() {
        tracker.Dispose();
      }

      public Init(
        BlockMiningTutorial backing,
        BlockInventory.Init blockInventory,
        BlockGridManager blockGridManager,
        IRxVal<LoadingFinishedInit.InteractionMode> miningInteractionMode
      ) {
        this.backing = backing;
        // Counts tutorial blocks per type; for example three stone blocks and one dirt block give
        // (stone, 3) and (dirt, 1).
        var blockTypesToBeMined = backing._blocksToMine.Select(_ => _.blockToMine).GroupBy(block => block.blockType,
          (type, blocks) => new BlockTypeAndCount(type, blocks.Count())).ToImmutableArray().toHeap();
        // True only while the interaction mode is Placing and the state is Placing; it is handed
        // to the placing tutorial.
        var miningModeMasterSwitch = miningInteractionMode
          .map(im => im == LoadingFinishedInit.InteractionMode.Placing)
          .zip(_state.map(state_ => state_ == State.Placing), F.and2);

        maybeBlockPlacingTutorial = backing._maybeBlockPlacingTutorial.value.map(a => new BlockPlacingTutorial.Init(a,
          blockGridManager, blockTypesToBeMined, tracker, miningModeMasterSwitch));

        // Starts already completed and is chained below through each block's destroy event in
        // array order, so the Mining phase ends only after that whole chain completes.
        var miningBlocksDestroyed = Future.successful(F.unit);

        void HandleEndOfMiningTutorial() {
          _state.value = State.Completed;
          backing.onTutorialComplete.invoke();
          setControlsActive(true);
        }

        // The first block has no predecessor, so its previous-destroyed input is constant true.
        IRxVal<bool> lastRxVal = RxVal.cached(true);
        var miningMasterSwitch = miningInteractionMode
          .map(im => im == LoadingFinishedInit.InteractionMode.Mining)
          .zip(_state.map(state_ => state_ == State.Mining), F.and2);

        foreach (var blockToMine in backing._blocksToMine) {
          var onDestroy = blockToMine.blockToMine.gameObject.EnsureComponent<OnDestroyForwarder>().onEvent;
          blockToMine.pointer.SetActive(false);
          // False until this block's destroy event fires, then true.
          var rxVal = onDestroy.toRxVal(false, _ => true);

          // The pointer is shown only while mining mode and the Mining state are both active, the
          // previous block is destroyed (or order is ignored), and this block still exists. With
          // mineInOrder, block 2's pointer appears only after block 1 is destroyed.
          miningMasterSwitch.zip(
            backing.mineInOrder ? lastRxVal : RxVal.cached(true),
            rxVal,
            (master, previous, current) => master &&
              previous &&
              !current
          ).subscribe(tracker, blockToMine.pointer.SetActive);

          miningBlocksDestroyed = miningBlocksDestroyed.flatMap(_ => onDestroy);
          // The next block's previous input becomes this block's destroyed flag.
          lastRxVal = rxVal;
        }

        tracker.track(
          backing._triggerEnter2DForwarder.triggerEnter
                                          .filter(collider2D => _state.value == State.NotStarted && (collider2D
                                             .gameObject.layer == (int) Layers.Wheel || collider2D.gameObject.layer ==
                                            (int) Layers.Body))
                                          .toFuture().onCompleteCancellable(_ => {
                                            backing.onTutorialStarted.invoke();
                                            setControlsActive(false);
                                            startMiningTutorial();
                                          })
        );

        void startMiningTutorial() {
          _state.value = State.Mining;
          var subscription = miningBlocksDestroyed.onCompleteCancellable(__ => {
            
            maybeBlockPlacingTutorial.voidFold(HandleEndOfMiningTutorial, blockPlacingTutorial => {
              blockPlacingTutorial.startTutorial();
              // Placing needs at least the mined count of every type in the inventory. If 3 stone
              // were mined but only 2 are held, placing is skipped and the tutorial completes.
              if (blockTypesToBeMined.All(typeAndCount => blockInventory.amountOfBlocks(typeAndCount.type) >= typeAndCount.count)) {
                _state.value = State.Placing;
              // Completion waits until the placing tutorial reports all blocks placed.
              tracker.track(blockPlacingTutorial.allBlocksPlaced.onCompleteCancellable(_ => HandleEndOfMiningTutorial()));
              }
              else {
                HandleEndOfMiningTutorial();
              }
            });
          });

          tracker.track(subscription);
        }
      }

      static void setControlsActive(bool active) {
        // Applies to each play screen instance yielded; with none, nothing changes.
        foreach (var instance in Assets.Code.Screens.PlayScreen.instance) {
          instance.setControlsActive(active, active, active, StandardPlayUIBase.HealthBindingState.SameAsGoButton);
        }
      }

      private bool outOfTutorial => _state.value == State.NotStarted || _state.value == State.Completed;

      /// <summary>
      /// Outside the tutorial (NotStarted or Completed), any block may be mined.
      /// </summary>
      public bool canMineBlock(Block block) =>
        outOfTutorial || canMineTutorialBlock(block);

      // Returns if the block is a tutorial block that can be mined.
      private bool canMineTutorialBlock(Block block) {
        // Destroyed blocks test false and are skipped. With mineInOrder, the first remaining block
        // decides the result, so only that block is minable.
        foreach (var blockToMine in backing._blocksToMine) {
          var blockInTutorial = blockToMine.blockToMine;
          if (blockInTutorial) {
            if (backing.mineInOrder) {
              return blockInTutorial == block;
            }

            if (blockInTutorial == block) {
              return true;
            }
          }
        }

        return false;
      }

      /// <summary>
      /// Without a placing tutorial, placing is allowed only outside the tutorial. With one, it is
      /// also allowed in the Placing state where that tutorial accepts the type and position.
      /// </summary>
      public bool canPlaceBlock(BlockType blockType, Point2D pos) =>
        maybeBlockPlacingTutorial.fold(outOfTutorial, blockPlacingInit =>
          outOfTutorial || (_state.value == State.Placing && blockPlacingInit.canPlaceBlock(blockType, pos)));
    }

    /// <summary>
    /// Moves NotStarted, then Mining, then optionally Placing, then Completed.
    /// </summary>
    public enum State : byte {
      NotStarted,
      Mining,
      Placing,
      Completed
    }

    /// <summary>
    /// When set, tutorial blocks must be mined in array order.
    /// </summary>
    [SerializeField] private bool mineInOrder;
    
    [SerializeField] [NotNull] [NonEmpty] private BlockToMine[] _blocksToMine;

    [SerializeField]
    [NotNull]
    [CreateDerived]
    [FormerlySerializedAs("_blockPlacing")]
    private UnityOptionBlockPlacingTutorial _maybeBlockPlacingTutorial;

    [SerializeField]
    [NotNull]
    [CreateDerived]
#pragma warning disable 618
    [FormerlySerializedAs("onTutorialTriggered")]
    private CodeEvent[] onTutorialStarted;
#pragma warning restore 618

    [SerializeField] [NotNull] [CreateDerived]
#pragma warning disable 618
    private CodeEvent[] onTutorialComplete;
#pragma warning restore 618

    [SerializeField] [NotNull] private TriggerEnter2D _triggerEnter2DForwarder;

    public BlockToMine[] blocksToMine => _blocksToMine;

    [Serializable]
    public class BlockToMine {
      [SerializeField] [NotNull] private Block _blockToMine;
      [SerializeField] [NotNull] private GameObject _pointer;
      public Block blockToMine => _blockToMine;
      public GameObject pointer => _pointer;
    }
  }

  [Serializable]
  public class UnityOptionBlockMiningTutorial : UnityOption<BlockMiningTutorial> {
  }
}
