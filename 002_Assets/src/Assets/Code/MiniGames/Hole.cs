/*
 * Marks a shape-sorter slot whose configured event lists fire on a matched or mismatched shape.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Interfaces;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class Hole : MonoBehaviour, IMB_Awake {
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMatchedIntoSlot = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMismatchedIntoSlot = CodeEvent.empty;

    public new Transform transform { get; private set; }

    public void Awake() {
      // Caches the transform in Awake under the same name, hiding the base property, so it is null
      // until Awake runs.
      transform = base.transform;
    }

    public void onShapeMatchedIntoSlot() => _onShapeMatchedIntoSlot.invoke();
    public void onShapeMismatchedIntoSlot() => _onShapeMismatchedIntoSlot.invoke();
  }
}
