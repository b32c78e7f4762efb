using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components {
  /// <summary>Forwards the UI clicks this object receives as an observable. No caller reads the
  /// pointer data, so the events carry none.</summary>
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    public IObservable<Unit> onClick => _onClick;

    public void OnPointerClick(PointerEventData eventData) => _onClick.push(F.unit);
  }

  /// <summary>Also forwards presses and releases.</summary>
  public class UIDownUpForwarder : UIClickForwarder, IPointerDownHandler, IPointerUpHandler {
    readonly Subject<Unit> _onDown = new Subject<Unit>();
    readonly Subject<Unit> _onUp = new Subject<Unit>();
    public IObservable<Unit> onDown => _onDown;
    public IObservable<Unit> onUp => _onUp;

    public void OnPointerDown(PointerEventData eventData) => _onDown.push(F.unit);
    public void OnPointerUp(PointerEventData eventData) => _onUp.push(F.unit);
  }

  [System.Serializable] public class UnityOptionUIClickForwarder : UnityOption<UIClickForwarder> {
  }
}
