using Assets.Code.BenTen;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Screens.PlayUI.BenTen {
  /// <summary>
  /// One hero on the hero select screen: it is the selected one, one that can be picked, or one
  /// whose world is not unlocked yet.
  /// </summary>
  public class BenTenHeroSelectButton : MonoBehaviour {
    public enum State : byte { Active, Inactive, Locked }

    [SerializeField, NotNull] BenTenHeroPrefab _heroPrefab;
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] GameObject _activeVisual;
    [SerializeField, NotNull] GameObject _lockedVisual;

    public BenTenHeroPrefab heroPrefab => _heroPrefab;
    public IObservable<Unit> onClick => _button.onClick;

    public void setState(State state) {
      _activeVisual.SetActive(state == State.Active);
      _lockedVisual.SetActive(state == State.Locked);
    }
  }
}
