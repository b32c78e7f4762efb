using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>
  /// Scrolls a scroll view with a game controller's triggers (and, when set up, by pointing at the
  /// screen's edges): the left trigger scrolls back, the right one forward.
  /// </summary>
  public class ControllerScrollingGameObject : MonoBehaviour {
    [SerializeField, NotNull] ControllerScrolling _controllerScrolling;
    [SerializeField] ScrollRect _scrollRect;
    /// <summary>Scroll speed a trigger gives, per unit of trigger amount.</summary>
    [SerializeField] float _speedMultiplier = 10;

    public class Init : IDisposable {
      readonly ControllerScrolling.Init scrolling;

      public Init(
        ControllerScrollingGameObject backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
        Option<CustomScrollRect> scrollRectOverride
      ) {
        var scrollRect = scrollRectOverride.fold(backing._scrollRect, s => s);
        scrolling = new ControllerScrolling.Init(
          backing._controllerScrolling, canvasCamera, mouse,
          (trigger, amount) => {
            if (!scrollRect) return;
            var direction = trigger == com.beltelor.ObroVia.Components.Controller.InputController.Trigger.Left ? 1 : -1;
            scrollRect.velocity = new Vector2(direction * amount * backing._speedMultiplier, scrollRect.velocity.y);
          }
        );
      }

      public void setEnabled(bool enabled) => scrolling.setEnabled(enabled);
      public void Dispose() => scrolling.Dispose();
    }
  }

  /// <summary>A scroll view that tells whether its content fits in it sideways, so nothing needs scrolling.</summary>
  public class CustomScrollRect : ScrollRect, com.beltelor.TLPLib.Components.Interfaces.IMB_LateUpdate {
    readonly IRxRef<bool> _contentFitsHorizontal = RxRef.a(true);
    public IRxVal<bool> contentFitsHorizontal => _contentFitsHorizontal;

    public void LateUpdate() {
      var viewport = transform as RectTransform;
      if (!content || !viewport) return;
      _contentFitsHorizontal.value = content.rect.width <= viewport.rect.width;
    }
  }
}
