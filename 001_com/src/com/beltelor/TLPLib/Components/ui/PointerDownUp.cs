/*
 * Routes pointer press and release events to abstract methods that a subclass must implement;
 * OnDisable is virtual and empty, so subclasses can reset their state there.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components.ui {
  /// <summary>Base for components that react to a pointer pressing and releasing them.</summary>
  public abstract class PointerDownUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IMB_OnDisable {
    public void OnPointerDown(PointerEventData eventData) => onPointerDown(eventData);
    public void OnPointerUp(PointerEventData eventData) => onPointerUp(eventData);

    protected abstract void onPointerDown(PointerEventData eventData);
    protected abstract void onPointerUp(PointerEventData eventData);

    public virtual void OnDisable() { }
  }
}
