// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, EventSystem, the pointer
// and drag handler interfaces, their event data and ExecuteEvents). Nothing is raycast: pointer
// events reach a component only when the start program or a test delivers them, for example with
// ExecuteEvents.Execute or ExecuteHierarchy.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    public virtual bool IsActive() => isActiveAndEnabled;
  }

  public interface IEventSystemHandler { }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
  public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
  public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

  public class BaseEventData {
    public BaseEventData(EventSystem eventSystem) { }
  }

  public class PointerEventData : BaseEventData {
    public enum InputButton { Left = 0, Right = 1, Middle = 2 }

    public InputButton button { get; set; }
    public Vector2 position { get; set; }
    public Camera pressEventCamera { get; set; }

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
  }

  public struct RaycastResult {
    public GameObject gameObject { get; set; }
  }

  public class EventSystem : UIBehaviour {
    /// <summary>The event system enabled last, as in Unity.</summary>
    public static EventSystem current { get; set; }

    void OnEnable() { current = this; }
    void OnDisable() { if (current == (object) this) current = null; }

    /// <summary>No raycaster runs, so nothing is under any point.</summary>
    public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
      raycastResults.Clear();
    }
  }

  public static class ExecuteEvents {
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static readonly EventFunction<IPointerDownHandler> pointerDownHandler =
      (h, e) => h.OnPointerDown((PointerEventData) e);
    public static readonly EventFunction<IPointerUpHandler> pointerUpHandler =
      (h, e) => h.OnPointerUp((PointerEventData) e);
    public static readonly EventFunction<IPointerClickHandler> pointerClickHandler =
      (h, e) => h.OnPointerClick((PointerEventData) e);
    public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData) e);
    public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData) e);
    public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData) e);

    /// <summary>Calls the function on each enabled handler of type T on the object.</summary>
    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
      where T : IEventSystemHandler {
      if (target == null) return false;
      var handled = false;
      foreach (var c in target.GetComponents<Component>())
        if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) {
          functor(handler, eventData);
          handled = true;
        }
      return handled;
    }

    /// <summary>
    /// Executes on the object, or else on its nearest parent that handles T; returns the object
    /// that handled it, or null.
    /// </summary>
    public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
      where T : IEventSystemHandler {
      for (var t = root == null ? null : root.transform; t != null; t = t.parent)
        if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
      return null;
    }
  }
}
