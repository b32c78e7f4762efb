/*
 * Turns pointer hover over two edge zones into a stream of scroll directions. Init wraps each
 * serialized zone in a PointerHoverZoneBinding.Init that uses the same camera and mouse position.
 * It then polls each zone's hover percentage every frame and emits Backward or Forward while that
 * zone reports a non-zero value. changeBordersAlpha joins the alpha subscriptions of both zones,
 * so a caller can end them together.
 */
using System;
using UnityEngine;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;

namespace Assets.Code.UI {
    using com.beltelor.TLPLib.Reactive;
    public class BorderScrolling : MonoBehaviour {
        [SerializeField] PointerHoverZoneBinding backwardsHoverZone;
        [SerializeField] PointerHoverZoneBinding forwardsHoverZone;

        public enum Direction : byte {
            Backward,
            Forward
        }

        /* Logic */

        public class Init {
            public readonly IObservable<Direction> direction;

            readonly PointerHoverZoneBinding.Init backward;
            readonly PointerHoverZoneBinding.Init forward;

            public Init(BorderScrolling backing,
                        Camera canvasCamera, IRxVal<ScreenPosition> mouse
            ) {
                backward = new PointerHoverZoneBinding.Init(
                    backing.backwardsHoverZone, canvasCamera, mouse
                );
                forward = new PointerHoverZoneBinding.Init(
                    backing.forwardsHoverZone, canvasCamera, mouse
                );

                direction = map(backward.percentageInZone, Direction.Backward)
                           .join(map(forward.percentageInZone, Direction.Forward));
            }

            public ISubscription changeBordersAlpha(IDisposableTracker tracker) {
                return backward.changeImageAlpha(tracker)
                     .join(forward.changeImageAlpha(tracker));
            }

            /// <summary>
            /// Emits once per frame rather than on change, so a subscriber keeps getting ticks for
            /// as long as the pointer hovers. Mathf.Approximately treats tiny float noise around 0
            /// as outside the zone.
            /// </summary>
            static IObservable<Direction> map(IRxVal<float> percentage, Direction direction) {
                return Observable.everyFrame
                    .filter(_ => !Mathf.Approximately(percentage.value, 0))
                    .map(_ => direction);
            }
        }
    }
}
