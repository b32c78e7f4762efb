/*
 * Sends scroll requests to a callback from two sources. The first is controller triggers, scaled
 * by triggerScroll. The second, used only when a BorderScrolling is assigned, is pointer hover at
 * the screen edges, mapped to Left or Right triggers and scaled by edgeScroll. Init builds the
 * combined stream once and keeps it subscribed only while a controller is reported connected. Each
 * change in connection state also shows or hides the container. Dispose ends the current
 * subscription.
 */
using System;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.UI {
    using com.beltelor.TLPLib.Reactive;
    public class ControllerScrolling : MonoBehaviour {
        [SerializeField] BorderScrollingOpt borderScrollingOpt;
        [SerializeField, NotNull] GameObject container;

        [SerializeField] float triggerScroll = 50;
        [SerializeField] float edgeScroll = 25;

        [Serializable]
        class BorderScrollingOpt : UnityOption<BorderScrolling> { }


        public delegate void OnTrigger(InputController.Trigger trigger, float amount);

        public class Init : IDisposable {
            readonly ControllerScrolling backing;
            readonly IObservable<Tpl<InputController.Trigger, float>> scrollObs;
            readonly Option<BorderScrolling.Init> borderScrolling;
            /// <summary>
            /// Starts as the empty subscription so that unsubscribe and the isSubscribed check both
            /// work before the first subscribe.
            /// </summary>
            ISubscription subscription = Subscription.empty;
            readonly OnTrigger onTrigger;

            void subscribe() {
                // Prevents a second subscription when the connected state is reported true more
                // than once in a row.
                if (!subscription.isSubscribed) {
                    subscription = scrollObs.subscribe(
                                           NoOpDisposableTracker.instance,
                                           t => onTrigger(t._1, t._2)
                                       )
                                      // border scrolling also relies on subscription 
                                     .join(
                                          borderScrolling.fold(
                                              Subscription.empty,
                                              bs => bs.changeBordersAlpha(
                                                  NoOpDisposableTracker.instance
                                              )
                                          )
                                      );
                }
            }

            void unsubscribe() {
                subscription.unsubscribe();
            }

            public Init(
                ControllerScrolling backing, Camera canvasCamera, 
                IRxVal<ScreenPosition> mouse,
                OnTrigger onTrigger
            ) {
                this.backing = backing;
                this.onTrigger = onTrigger;

                // Each trigger emitted by InputController.track is paired with triggerScroll as
                // the amount later passed to onTrigger.
                var keyObs = InputController.track(
                    InputController.triggersList, null, true
                ).map(a => Tpl.t(a, backing.triggerScroll));
                
                borderScrolling = 
                    backing.borderScrollingOpt.value
                    .map(bs => new BorderScrolling.Init(bs, canvasCamera, mouse));
                // Without a BorderScrolling the empty observable is used, so only controller
                // triggers scroll. Backward maps to Left and Forward to Right, each with
                // edgeScroll, for example 25 on every frame of hovering at the default value.
                var mouseObs = borderScrolling
                    .fold(Observable<BorderScrolling.Direction>.empty, bs => bs.direction)
                    .map(dir => dir == BorderScrolling.Direction.Backward ? InputController.Trigger.Left : InputController.Trigger.Right)
                    .map(a => Tpl.t(a, backing.edgeScroll));

                this.scrollObs = keyObs.join(mouseObs);

                // The subscription is tied to backing.gameObject, and setEnabled runs on each
                // reported change of the connected state.
                ControllerIsConnected.isConnected.subscribe(
                    backing.gameObject, setEnabled
                );
            }

            public void setEnabled(bool enabled) {
                if (enabled) subscribe();
                else unsubscribe();
                
                backing.container.SetActive(enabled);
            }

            public void Dispose() {
                unsubscribe();
            }
        }
    }
}
