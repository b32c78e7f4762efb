/*
 * Holds the serialized scene references, optional slot outline settings and inspector event hooks
 * for the puzzle-solving screen. The nested Init does all runtime work with them. The enums define
 * piece states and the sorting orders that stack slots, placed pieces and loose pieces.
 */
namespace Assets.modules.puzzle {
  using System;
  using Assets.modules.code_events.Events;
  using com.beltelor.TLPLib.Components;
  using com.beltelor.TLPLib.Concurrent;
  using com.beltelor.TLPLib.Data;
  using com.beltelor.TLPLib.dispose;
  using com.beltelor.TLPLib.Extensions;
  using com.beltelor.TLPLib.Functional;
  using com.beltelor.TLPLib.Reactive;
  using com.beltelor.TLPLib.unity_serialization;
  using DG.Tweening;
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;
  using AdvancedInspector;
  using Random = UnityEngine.Random;
  using static unity_setting_handles.Layers;

  public partial class PuzzleSolveBinding : MonoBehaviour {
    /// <summary>
    /// Init keys every piece to one of these states: NotCollected hides it, Collected makes it
    /// draggable, and Slotted fixes it in place.
    /// </summary>
    public enum PartState : byte {
      NotCollected, Collected, Slotted
    }

    /// <summary>
    /// Used as sorting order values 0, 1 and 2; loose pieces add their list index to DraggablePart,
    /// so they draw above slotted pieces and slots.
    /// </summary>
    public enum RenderOrder : byte {
      Slot, SlottedPart, DraggablePart
    }

    /// <summary>
    /// Seconds used by the pick-up and release tweens; the slot-in tween uses its own one-second
    /// length.
    /// </summary>
    const float ANIMATIONS_DURATION = 0.3f;

    [Serializable]
    public class UnityOptionPartSlots
      : UnityOption<PartSlots> { }

    [Serializable]
    public class PartSlots {
      [SerializeField, NotNull] private RectTransform _slotsContainer;
      public RectTransform slotsContainer => _slotsContainer;

      [SerializeField, NotNull] private Material _slotMaterial;
      public Material slotMaterial => _slotMaterial;

      [SerializeField] private float _contourSize;
      public float contourSize => _contourSize;
    }

    [SerializeField, NotNull] PuzzlePolylinesBinding polylines;
    [SerializeField, NotNull] DraggablePuzzlePart puzzlePartPrefab;
    [SerializeField, NotNull] RectTransform puzzleZone;
    [SerializeField, NotNull] RectTransform partsContainer;
    [SerializeField, NotNull] RectTransform slottedPartsContainer;
    [SerializeField, NotNull] UIClickForwarder retry;
    [SerializeField, NotNull] RawImage puzzleImage;
    [SerializeField, NotNull] Canvas puzzleImageCanvas;
    [SerializeField, NotNull] PuzzleSolveScreenTutorial tutorialBacking;
    [SerializeField, NotNull] UnityOptionPartSlots partSlotsOpt;

    /// <summary>
    /// Each array defaults to empty, so invoking it does nothing until events are assigned in the
    /// inspector.
    /// </summary>
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyPiecePickedUp = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyPieceMatched = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyPieceReleasedWithoutAMatch = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onPuzzleCompleted = CodeEvent.empty;
  }
}
