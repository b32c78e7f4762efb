using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components.ui {
  /// <summary>Shrinks the target while the pointer holds it down, as a pressed button does.</summary>
  public class UIDownScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IMB_OnDisable {
    [SerializeField] Transform _target;
    [SerializeField] float _scale = .9f;

    Vector3 originalScale;
    bool isDown;

    Transform target => _target ? _target : transform;

    public void OnPointerDown(PointerEventData eventData) {
      if (!enabled) return;
      onPointerDown();
    }

    public void OnPointerUp(PointerEventData eventData) {
      if (!isDown) return;
      onPointerUp();
    }

    public virtual void onPointerDown() {
      if (isDown) return;
      isDown = true;
      originalScale = target.localScale;
      target.localScale = originalScale * _scale;
    }

    public virtual void onPointerUp() {
      if (!isDown) return;
      isDown = false;
      target.localScale = originalScale;
    }

    /// <summary>Releases it as the pointer going up would.</summary>
    public void pointerUp() => onPointerUp();

    /// <summary>A release may not arrive while disabled, so the scale goes back now.</summary>
    public void OnDisable() => onPointerUp();
  }
}
