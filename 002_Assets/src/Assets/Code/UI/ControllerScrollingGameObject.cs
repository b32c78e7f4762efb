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

    /// <summary>The controller scrolling of the given scroll view (the serialized one unless overridden).</summary>
    public class Init : ControllerScrolling.Init {
      public Init(
        ControllerScrollingGameObject backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
        Option<CustomScrollRect> scrollRectOverride
      ) : base(
        backing._controllerScrolling, canvasCamera, mouse,
        scrollBy(backing, scrollRectOverride.fold(backing._scrollRect, s => s))
      ) { }

      static ControllerScrolling.OnTrigger scrollBy(ControllerScrollingGameObject backing, ScrollRect scrollRect) =>
        (trigger, amount) => {
          if (!scrollRect) return;
          var direction = trigger == com.beltelor.ObroVia.Components.Controller.InputController.Trigger.Left ? 1 : -1;
          scrollRect.velocity = new Vector2(direction * amount * backing._speedMultiplier, scrollRect.velocity.y);
        };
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
