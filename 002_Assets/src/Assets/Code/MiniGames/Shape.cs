/*
 * Stores five inspector-assigned CodeEvent arrays and gives each its own public method that
 * invokes it, so callers can trigger the reactions set up for each shape outcome.
 */
namespace Assets.Code.MiniGames {
  using AdvancedInspector;
  using Assets.modules.code_events.Events;
  using com.beltelor.TLPLib.Components.Interfaces;
  using JetBrains.Annotations;
  using UnityEngine;

  public class Shape : MonoBehaviour, IMB_Awake {
    /// <summary>
    /// Shadows the inherited transform with a property that Awake fills with the cached component,
    /// so it reads as null until Awake has run.
    /// </summary>
    public new Transform transform { get; private set; }

    public void Awake() { transform = base.transform; }

    /// <summary>
    /// Each array starts as CodeEvent.empty rather than null when nothing is assigned.
    /// </summary>
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeDragStarted = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMatchedIntoSlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMismatchedIntoSlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeDragEndedNotOnASlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeReturnedToStartPosition = CodeEvent.empty;

    public void onShapeDragStarted() => _onShapeDragStarted.invoke();

    public void onShapeMatchedIntoSlot() => _onShapeMatchedIntoSlot.invoke();

    public void onShapeMismatchedIntoSlot() => _onShapeMismatchedIntoSlot.invoke();

    public void onShapeDragEndedNotOnASlot() => _onShapeDragEndedNotOnASlot.invoke();

    public void onShapeReturnedToStartPosition() => _onShapeReturnedToStartPosition.invoke();
  }
}
