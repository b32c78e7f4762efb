/*
 * Makes a UI puzzle piece draggable with the left mouse button and decides, on release, whether it
 * landed in its slot. The MonoBehaviour only relays Unity's begin-drag, drag and end-drag
 * callbacks into private events. In its constructor, Init assigns the piece mesh and attaches its
 * own handlers to those events. Init then keeps the per-piece state: the slot rectangle, the
 * sorting order to restore and the caller's callbacks. While dragged, a piece draws at sorting
 * order 2, and once slotted at order 1.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.modules.puzzle {
  public class DraggablePuzzlePart : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    [SerializeField, FormerlySerializedAs("glowCanvas"), NotNull] Canvas _glowCanvas;
    [SerializeField, NotNull] Renderer _renderer;

    /// <summary>
    /// Only Init, nested in this class, subscribes to these private events; with no subscriber the
    /// relays below do nothing.
    /// </summary>
    event Action<PointerEventData> onBeginDrag, onEndDrag, onDrag;

    public Canvas glowCanvas => _glowCanvas;
    public Renderer renderer => _renderer;

    public void OnBeginDrag(PointerEventData eventData) { onBeginDrag?.Invoke(eventData); }
    public void OnEndDrag(PointerEventData eventData) { onEndDrag?.Invoke(eventData); }
    public void OnDrag(PointerEventData eventData) { onDrag?.Invoke(eventData); }

    public class Init : IDisposable {
      public readonly Point2D coordinate;
      public readonly InvisibleUIClickEventsReceiver invisibleUiClickEventsReceiver;
      public Canvas glow => backing._glowCanvas;

      public readonly DraggablePuzzlePart backing;
      readonly RectTransform rectTransform;
      readonly RectTransform puzzleZone;
      readonly Rect slotArea;
      readonly Action onDragStarted;
      readonly Action onDragEndedWithoutAMatch;
      Action onSlotted;
      Option<int> startSortingOrder = Option<int>.None;

      public Init(
        DraggablePuzzlePart backing, Point2D partCoordinate,
        Mesh mesh, Vector2 slotPosition, RectTransform puzzleZone, float size,
        Action onSlotted, Action onDragStarted, Action onDragEndedWithoutAMatch
      ) {
        this.backing = backing;
        coordinate = partCoordinate;
        this.puzzleZone = puzzleZone;
        this.onSlotted = onSlotted;
        this.onDragStarted = onDragStarted;
        this.onDragEndedWithoutAMatch = onDragEndedWithoutAMatch;
        backing.gameObject.EnsureComponent<MeshFilter>().mesh = mesh;
        invisibleUiClickEventsReceiver = backing.gameObject.EnsureComponent<InvisibleUIClickEventsReceiver>();
        rectTransform = (RectTransform) backing.transform;
        // A square of side size centered on slotPosition, in puzzleZone's local space:
        // slotPosition (200, 300) and size 40 give x from 180 to 220 and y from 280 to 320.
        slotArea = new Rect(slotPosition - Vector2.one * (size / 2), Vector2.one * size);

        backing.onBeginDrag += onBeginDrag;
        backing.onEndDrag += onEndDrag;
        backing.onDrag += onDrag;
      }

      public void setSortingOrder(int sortingOrder) {
        backing._renderer.sortingOrder = sortingOrder;
        // Keeps the glow one order below the piece so it draws behind it.
        backing._glowCanvas.sortingOrder = sortingOrder - 1;
      }

      void onBeginDrag(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;
        onDragStarted();
        // Remembered so a drop outside the slot can return the piece to its former layer.
        startSortingOrder = backing._renderer.sortingOrder.some();
        backing._renderer.sortingOrder = 2;
        backing._glowCanvas.enabled = false;
      }

      void onEndDrag(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;
        
        // The piece's world position is converted into puzzleZone's local space, the space
        // slotArea is defined in, before the containment test.
        if (slotArea.Contains(puzzleZone.InverseTransformPoint(rectTransform.position))) {
          onSlotted();
          // A slotted piece stops receiving clicks, stays at order 1 and keeps its glow hidden.
          invisibleUiClickEventsReceiver.enabled = false;
          backing._renderer.sortingOrder = 1;
        } else {
          onDragEndedWithoutAMatch();
          foreach (var sortingOrder in startSortingOrder) {
            backing._renderer.sortingOrder = sortingOrder;
          }

          startSortingOrder = Option<int>.None;
          backing._glowCanvas.enabled = true;
        }
      }

      void onDrag(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;
        var localPoint = eventData.screenPointToLocalPointInRectangle((RectTransform) rectTransform.parent);
        // The rect is offset left by half its width, and y is taken as is: a pointer at local
        // (300, 40) on a rect 100 wide sets localPosition to (250, 40).
        rectTransform.localPosition = new Vector2(localPoint.x - rectTransform.sizeDelta.x / 2, localPoint.y);
      }

      public void Dispose() {
        onSlotted = null;
      }
    }
  }
}
