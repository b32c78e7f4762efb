using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components {
  /// <summary>Forwards the UI clicks this object receives as an observable.</summary>
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<PointerEventData> _onClick = new Subject<PointerEventData>();
    public IObservable<PointerEventData> onClick => _onClick;

    public void OnPointerClick(PointerEventData eventData) => _onClick.push(eventData);
  }

  /// <summary>Also forwards presses and releases.</summary>
  public class UIDownUpForwarder : UIClickForwarder, IPointerDownHandler, IPointerUpHandler {
    readonly Subject<PointerEventData> _onDown = new Subject<PointerEventData>();
    readonly Subject<PointerEventData> _onUp = new Subject<PointerEventData>();
    public IObservable<PointerEventData> onDown => _onDown;
    public IObservable<PointerEventData> onUp => _onUp;

    public void OnPointerDown(PointerEventData eventData) => _onDown.push(eventData);
    public void OnPointerUp(PointerEventData eventData) => _onUp.push(eventData);
  }

  [System.Serializable] public class UnityOptionUIClickForwarder : UnityOption<UIClickForwarder> {
    public UnityOptionUIClickForwarder() { }
    public UnityOptionUIClickForwarder(Functional.Option<UIClickForwarder> value) : base(value) { }
  }
}
