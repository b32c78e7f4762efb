/*
 * Abstract car-select screen that lays cars out on a paged carousel and turns left and right
 * scroll triggers into page steps. The nested Init builds a ControllerScrolling.Init whose
 * callback moves the carousel. It switches scrolling on only while the screen is enabled and more
 * than one page exists, and ties its lifetime to the screen's tracker. Subclasses report their
 * page count through pageCount.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.UI;
using Code.Screens.Forwarded;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;
using static com.beltelor.ObroVia.Components.Controller.InputController;

namespace Assets.Code.Screens.Forwarded
{
    public abstract class CarSelectScreenPaged : CarSelectScreenBase
    {
        [SerializeField, NotNull] protected Carousel carousel;
        [SerializeField, NotNull] ControllerScrolling controllerScrolling;

        public abstract class Init : CarSelectScreenBase.Init
        {
            readonly CarSelectScreenPaged backing;
            protected Carousel carousel => backing.carousel;
            /// <summary>
            /// Starts at 1, so scrolling stays off until a subclass pushes a larger count.
            /// </summary>
            protected readonly IRxRef<int> pageCount = RxRef.a(1);

            protected Init(
                CarSelectScreenPaged backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
                Screens.enums.ScreensEnum screenType = Screens.enums.ScreensEnum.CarSelect
            ) : base(backing, screenType) {
                this.backing = backing;
                var controllerScrollingInit = new ControllerScrolling.Init(
                    backing.controllerScrolling, canvasCamera, mouse,
                    (trigger, amount) => {
                        // Triggers that arrive while the carousel is still animating are dropped,
                        // not queued.
                        if (!carousel.isMoving) {
                            if (trigger == Trigger.Left) carousel.prevPage();
                            else if (trigger == Trigger.Right) carousel.nextPage();
                        }
                    }
                );
                // Example: enabled with a count of 1 gives false, so scrolling is off; a count of
                // 3 gives true.
                enabled.zip(pageCount, (_enabled, count) => _enabled && count > 1).subscribe(
                    tracker, controllerScrollingInit.setEnabled
                );
                tracker.track(controllerScrollingInit);
            }
        }
    }
}
