/*
 * Turns a finished drag into a swipe: OnEndDrag compares the release with the press point, drops
 * drags shorter than _minSwipeDistance, and picks the axis that moved more, pushing the direction
 * to swipe and then raising onSwipe.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components.Swiping {
  public enum SwipeDirection : byte { Left, Right, Up, Down }

  /// <summary>Reports a drag over this object that went far enough as a swipe in its main direction.</summary>
  public class SwipeMonoBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    [SerializeField] float _minSwipeDistance = 50;

    readonly Subject<SwipeDirection> _swipe = new Subject<SwipeDirection>();
    public IObservable<SwipeDirection> swipe => _swipe;
    public event System.Action onSwipe;

    Vector2 dragStart;

    public void OnBeginDrag(PointerEventData eventData) => dragStart = eventData.position;

    public void OnDrag(PointerEventData eventData) { }

    public void OnEndDrag(PointerEventData eventData) {
      var delta = eventData.position - dragStart;
      // The distance is measured in screen pixels of the pointer position.
      if (delta.magnitude < _minSwipeDistance) return;
      // Ties go horizontal; a drag of (30, -40) is Down.
      var direction = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y)
        ? (delta.x < 0 ? SwipeDirection.Left : SwipeDirection.Right)
        : (delta.y < 0 ? SwipeDirection.Down : SwipeDirection.Up);
      _swipe.push(direction);
      onSwipe?.Invoke();
    }
  }
}
