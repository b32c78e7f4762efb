/*
 * Restricts block placement to marked grid cells while a tutorial runs, and shows a pointer over
 * each marked cell until a block lands there. Init turns each configured place's world position
 * into a grid point and listens to the grid's block-added changes. Each pointer's visibility is
 * driven by a master switch, the tutorial state and whether that cell has been filled.
 * startTutorial moves the state from NotStarted to Placing. When the combined future of all cells
 * completes, the state becomes Completed, and canPlaceBlock stops restricting placement.
 */
using System;
using System.Linq;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using GenerationAttributes;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Code.Blocks {
  [Serializable]
  public class BlockPlacingTutorial : MonoBehaviour {
    /// <summary>
    /// Exposed through beforePlacing; nothing else in this class reads these events.
    /// </summary>
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _beforePlacing;

    /// <summary>
    /// Each entry pairs a world-space spot with the pointer object shown over it; NonEmpty requires
    /// at least one entry.
    /// </summary>
    [SerializeField, NotNull, NonEmpty]
    PlaceWithEvents[] _placesWithEvents;

    public CodeEvent[] beforePlacing => _beforePlacing;

    [Serializable]
    class PlaceWithEvents {
      [SerializeField, NotNull] Transform _blockPlace;
      [SerializeField, NotNull] GameObject _pointer;

      public Transform blockPlace => _blockPlace;
      public GameObject pointer => _pointer;
    }

    /// <summary>
    /// startTutorial sets Placing, and completion of allBlocksPlaced sets Completed.
    /// </summary>
    enum State : byte {
      NotStarted, Placing, Completed
    }

    /// <summary>
    /// Equality compares both the grid point and the pointer object; the hash mixes them by
    /// multiplying by 397 and xoring, with a null pointer counting as 0.
    /// </summary>
    public struct GridPointer : IEquatable<GridPointer> {
      public readonly Point2D point;
      public readonly GameObject pointer;

      public GridPointer(Point2D point, GameObject pointer) {
        this.point = point;
        this.pointer = pointer;
      }

      public override string ToString() {
        return $"{nameof(GridPointer)}(point: {point}, pointer: {pointer})";
      }

      public bool Equals(GridPointer other) {
        return point.Equals(other.point) && Equals(pointer, other.pointer);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is GridPointer && Equals((GridPointer) obj);
      }

      public override int GetHashCode() {
        unchecked {
          var hashCode = point.GetHashCode();
          hashCode = (hashCode * 397) ^ (pointer == null ? 0 : pointer.GetHashCode());
          return hashCode;
        }
      }

      public static bool operator ==(GridPointer left, GridPointer right) {
        return left.Equals(right);
      }

      public static bool operator !=(GridPointer left, GridPointer right) {
        return !left.Equals(right);
      }
    }
    
    public class Init {
      readonly BlockGridManager blockGridManager;
      readonly HeapImmutableArray<BlockTypeAndCount> blockTypesToBePlaced;
      readonly GridPointer[] gridPointers;

      /// <summary>
      /// Shared by canPlaceBlock and by every pointer's visibility stream, so a state change
      /// updates both.
      /// </summary>
      readonly IRxRef<State> _state = RxRef.a(State.NotStarted);
      /// <summary>
      /// Built from one future per marked cell, combined in the order of _placesWithEvents.
      /// </summary>
      public Future<Point2D[]> allBlocksPlaced;

      public Init(
        BlockPlacingTutorial backing, 
        BlockGridManager blockGridManager, 
        HeapImmutableArray<BlockTypeAndCount> blockTypesToBePlaced,
        IDisposableTracker tracker,
        IRxVal<bool> tutorialPointerMasterSwitch
      ) {
        this.blockGridManager = blockGridManager;
        this.blockTypesToBePlaced = blockTypesToBePlaced;
        // World positions are converted to grid points once, here; moving a place's transform
        // later does not change these points.
        gridPointers = backing._placesWithEvents
          .Select(place => new GridPointer(
            blockGridManager.worldToGridPos(place.blockPlace.position), 
            place.pointer
          ))
          .ToArray();
        
        // Keeps only Added changes and reduces each to its grid point, so removals never affect
        // pointers or completion.
        var addedBlocks = blockGridManager.data
          .blockChanges
          .filter(blockGridChange => blockGridChange.changeType == BlockGridData.BlockGridChangeType.Added)
          .map(blockGridChange => blockGridChange.point);
        
        allBlocksPlaced = gridPointers
          .Select(gridPointer => {
            // Hidden up front, so a pointer stays off until the zip below drives it.
            gridPointer.pointer.SetActive(false);

            // Passes only additions at this pointer's own cell.
            var obs = addedBlocks.filter(point => point == gridPointer.point);
            // Visible only while the master switch is on, the state is Placing and the cell is
            // unfilled. For example, true, Placing and not placed gives true. The placed flag
            // starts false and turns true on the first matching addition, which hides the pointer.
            tutorialPointerMasterSwitch.zip(
                _state.map(a => a == State.Placing),
                obs.toRxVal<Point2D, bool>(false, _ => true),
                (master, placingState, placed) => master && placingState && !placed
              )
              .subscribe(tracker, gridPointer.pointer.SetActive);
            
            return obs.toFuture();
          })
          .sequence();
        // The subscription is tracked, so disposing the tracker cancels the switch to Completed.
        tracker.track(allBlocksPlaced.onCompleteCancellable(_ => _state.value = State.Completed));
      }

      /// <summary>
      /// Valid only from NotStarted; a second call logs an error and leaves the state unchanged.
      /// </summary>
      public void startTutorial() {
        if (_state.value != State.NotStarted) {
          Log.d.error($"Starting {nameof(BlockPlacingTutorial)} that's already started");
          return;
        }
        _state.value = State.Placing;
      }

      /// <summary>
      /// Outside Placing, before start or after completion, every placement is allowed. While
      /// Placing, the type must be in blockTypesToBePlaced, pos must be a pointer cell, and that
      /// cell must be free. For example, a listed type at a marked but occupied cell returns false.
      /// </summary>
      public bool canPlaceBlock(BlockType blockType, Point2D pos) => (
        (_state.value != State.Placing) || (
          blockTypesToBePlaced.Any(a => a.type == blockType)
          && gridPointers.Any(a => {
            return pos == a.point;
          })
          && !blockGridManager.isPositionTaken(pos)
        )
      );
    }
  }

  /// <summary>
  /// Non-generic subclass of UnityOption&lt;BlockPlacingTutorial&gt;, usable as a serialized field
  /// type.
  /// </summary>
  [Serializable]
  public class UnityOptionBlockPlacingTutorial : UnityOption<BlockPlacingTutorial> {}
}
