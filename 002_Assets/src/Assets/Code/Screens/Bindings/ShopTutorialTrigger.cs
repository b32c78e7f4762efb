using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The pause panel's shop tutorial: once the player can pay for the first tool upgrade, a pointer
  /// shows the tool to pick, then the button that buys it.
  /// </summary>
  public class ShopTutorialTrigger : MonoBehaviour {
    [SerializeField, NotNull] RectTransform _pointer;

    public class ShopTutorialParams {
      public readonly ShopTutorialTrigger binding;
      /// <summary>Set once the player has bought through the tutorial; it never runs again.</summary>
      public readonly PrefVal<bool> finished;

      public ShopTutorialParams(ShopTutorialTrigger binding, PrefVal<bool> finished) {
        this.binding = binding;
        this.finished = finished;
      }

      public override string ToString() =>
        $"{nameof(ShopTutorialParams)}({nameof(binding)}: {binding}, {nameof(finished)}: {finished})";
    }

    public class Init {
      public enum State : byte { DontActivateTrigger, SelectStage, BuyStage, Finished }

      readonly IRxRef<State> _state = RxRef.a(State.DontActivateTrigger);
      public IRxVal<State> state => _state;

      /// <summary>
      /// Moves from DontActivateTrigger to SelectStage when canAfford turns true, to BuyStage while
      /// the tool is selected, and to Finished when it is bought. A finished tutorial stays in
      /// DontActivateTrigger.
      /// </summary>
      public Init(
        ShopTutorialParams parameters, Transform toolItem, Transform buyButton, IRxVal<bool> canAfford,
        IRxVal<bool> toolSelected, IObservable<Unit> toolBought, IDisposableTracker tracker
      ) {
        var pointer = parameters.binding._pointer;
        if (!parameters.finished.value) {
          canAfford.subscribe(tracker, afford => {
            if (afford && _state.value == State.DontActivateTrigger) _state.value = State.SelectStage;
          });
          toolSelected.subscribe(tracker, selected => {
            if (selected && _state.value == State.SelectStage) _state.value = State.BuyStage;
            else if (!selected && _state.value == State.BuyStage) _state.value = State.SelectStage;
          });
          toolBought.subscribe(tracker, _ => {
            if (_state.value != State.BuyStage) return;
            parameters.finished.value = true;
            _state.value = State.Finished;
          });
        }
        _state.subscribe(tracker, s => {
          var active = s == State.SelectStage || s == State.BuyStage;
          pointer.gameObject.SetActive(active);
          if (active) pointer.position = (s == State.SelectStage ? toolItem : buyButton).position;
        });
      }
    }
  }
}
