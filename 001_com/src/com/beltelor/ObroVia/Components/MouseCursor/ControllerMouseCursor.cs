/*
 * Moves an on-screen cursor with a game controller's stick and turns A-button presses into UI
 * pointer events. The MonoBehaviour only forwards Unity's Update to an event. The nested Init
 * class holds all cursor state and hooks its own per-frame handler into that event while the
 * cursor is active. Each frame it moves the cursor with speed that ramps up as the stick is held.
 * It also raycasts at the cursor whenever A goes down or up. The cursor only runs while a
 * controller is connected and `enabled` is true.
 */
using InControl;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;
using static com.beltelor.ObroVia.Components.Controller.ControllerIsConnected;
using static com.beltelor.TLPLib.Reactive.RxRef;

namespace com.beltelor.ObroVia.Components.MouseCursor {
  public class ControllerMouseCursor : MonoBehaviour, IMB_Update {
    [SerializeField, NotNull] MouseCursorSpeedVariables cursorSpeed;
    [SerializeField, NotNull] RectTransform mouseCursorTransform;
    [SerializeField, NotNull] Canvas canvas;
    
    /// <summary>
    /// Empty while the cursor is inactive; Init's setEnabled fills or clears it, so Update does
    /// nothing when it is null.
    /// </summary>
    event System.Action onUpdate;

    public void Update() => onUpdate?.Invoke();

    public class Init {
      readonly ControllerMouseCursor backing;
      readonly IRxVal<Canvas> rootCanvas;
      readonly int sortingLayerID;
      public IRxVal<ScreenPosition> cursorPosition => _cursorPosition;
      /// <summary>
      /// Starts at the screen centre; later moves are clamped to 0..width-1 and 0..height-1.
      /// </summary>
      readonly IRxRef<ScreenPosition> _cursorPosition = a(new ScreenPosition(new Vector2(Screen.width / 2f, Screen.height / 2f)));
      
      readonly float minCursorMovementSpeed;
      readonly float maxCursorMovementSpeed;
      /// <summary>
      /// Seconds the stick has been held in a row, fed into the speed curve; reset to zero when the
      /// stick returns to rest.
      /// </summary>
      float speedCurveTime;
      float currentCursorMovementSpeed;
      /// <summary>
      /// Reused on every raycast so clicks add no list allocation; EventSystem.RaycastAll clears it
      /// before filling it.
      /// </summary>
      readonly List<RaycastResult> raycastResults = new List<RaycastResult>();

      public readonly IRxRef<bool> enabled = a(false);
      
      public Init(
        ControllerMouseCursor backing, 
        IRxVal<Canvas> rootCanvas, 
        int sortingLayerID
      ) {
        this.backing = backing;
        this.rootCanvas = rootCanvas;
        this.sortingLayerID = sortingLayerID;
        
        // Reparents the cursor under each new root canvas with worldPositionStays false, so its
        // localPosition stays in that canvas's local space.
        rootCanvas.subscribe(backing.gameObject, c => backing.mouseCursorTransform.SetParent(c.transform, false));
        
        // Both configured speeds are scaled by 1/20; a configured value of 1 becomes a speed of
        // 0.05.
        minCursorMovementSpeed = backing.cursorSpeed.minCursorMovementSpeed / 20f;
        maxCursorMovementSpeed = backing.cursorSpeed.maxCursorMovementSpeed / 20f;
        currentCursorMovementSpeed = minCursorMovementSpeed;

        // Fires again whenever the connection state or `enabled` changes; the cursor shows only
        // when both are true.
        isConnected.zip(enabled, F.and2).subscribe(backing.gameObject, setEnabled);
      }

      void setEnabled(bool enabled) {
        backing.canvas.sortingLayerID = sortingLayerID;
        backing.gameObject.SetActive(enabled);
        if (enabled) backing.onUpdate = onUpdate;
        else backing.onUpdate -= onUpdate;
      }

      void onUpdate() {
        var aButton = InputController.playerActions.a;
        var actions = InputController.playerActions;

        if (!aButton.IsPressed && !actions.b) {
          var hor = actions.horizontal.Value;
          var ver = actions.vertical.Value;

          var speedNotZero = !Mathf.Approximately(hor, 0) || !Mathf.Approximately(ver, 0);

          if (speedNotZero) {
            speedCurveTime += Time.unscaledDeltaTime;

            var newPosition = _cursorPosition.value.position;
            // The offset is Screen.height × speed × deltaTime; at height 1080, speed 0.05 and dt
            // 0.016 it is about 0.86 px per frame at full tilt. Unscaled time keeps it moving
            // while the game is paused.
            var offset = (Screen.height / (1f / currentCursorMovementSpeed)) * Time.unscaledDeltaTime;
            newPosition.x = Mathf.Clamp(newPosition.x + offset * hor, 0, Screen.width - 1);
            newPosition.y = Mathf.Clamp(newPosition.y + offset * ver, 0, Screen.height - 1);
            _cursorPosition.value = new ScreenPosition(newPosition);

            Vector2 localPos;
            // The screen point is turned into the root canvas's local space, which the cursor was
            // parented to in the constructor.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
              rootCanvas.value.transform as RectTransform, 
              newPosition, 
              rootCanvas.value.worldCamera, 
              out localPos
            );
            backing.mouseCursorTransform.localPosition = localPos;

            // This runs after the move, so the new speed takes effect from the next frame.
            currentCursorMovementSpeed = Mathf.SmoothStep(
              minCursorMovementSpeed, 
              maxCursorMovementSpeed, 
              backing.cursorSpeed.animCurve.Evaluate(speedCurveTime)
            );
          }
          else {
            currentCursorMovementSpeed = minCursorMovementSpeed;
            speedCurveTime = 0f;
          }
        }

        // Press and release can both be seen in one frame, and then all three events are sent.
        if (aButton.WasPressed || aButton.WasReleased) {
          //A is pressed so send event to first object at mouseCursor position 
          var ped = new PointerEventData(EventSystem.current) {position = _cursorPosition.value.position, button = PointerEventData.InputButton.Left};
          EventSystem.current.RaycastAll(ped, raycastResults);
          
          if (raycastResults.Any()) {
            // Only the first raycast hit gets the events; ExecuteHierarchy walks up from it to the
            // first handler.
            var obj = raycastResults.First().gameObject;
            if (aButton.WasPressed) ExecuteEvents.ExecuteHierarchy(obj, ped, ExecuteEvents.pointerDownHandler);
            if (aButton.WasReleased) {
              ExecuteEvents.ExecuteHierarchy(obj, ped, ExecuteEvents.pointerUpHandler);
              ExecuteEvents.ExecuteHierarchy(obj, ped, ExecuteEvents.pointerClickHandler);
            }
          }
        }
      }
    }
  }
}
