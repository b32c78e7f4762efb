/*
 * Shows a buy button for an experience boost purchase. The button stays hidden until the billing
 * future completes. It then fills the price text from the store price and keeps the bought toggle
 * in step with the purchase state. A click only pushes a screen event to the given stream; it does
 * not buy anything itself. Purchase-state subscriptions and the appear tween are tracked by the
 * game object's disposable tracker.
 */
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using static Assets.Code.GameType.GameIAPs;
using com.beltelor.TLPLib.Concurrent;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.dispose;

namespace Assets.Code.Experience {
    public class BuyExperienceBoostBinding : MonoBehaviour {
        [SerializeField, NotNull] UIClickForwarder _buyButton;
        [SerializeField, NotNull] Text _price;
        [SerializeField, NotNull] ToggleBinding _boughtToggle;
        [SerializeField, NotNull] AnimationCurve _appearEase;

        public class Init {
            readonly BuyExperienceBoostBinding backing;
            readonly AnimationCurve appearEase;
            readonly IDisposableTracker dt;

            public Init(
                BuyExperienceBoostBinding backing, Future<ITLPSupportedIAB> iabF, ExpBoostIAP iap,
                IObserver<ScreenEvent> eventStream
            ) {
                this.backing = backing;
                appearEase = backing._appearEase;
                // The button stays hidden until the store state is known; if the billing future
                // never completes, it is never shown.
                backing._buyButton.gameObject.SetActive(false);

                dt = backing.gameObject.asDisposableTracker();
                iabF.onComplete(iab => {
                    backing._buyButton.gameObject.SetActive(true);
                    var state = iab.getState(iap);

                    var priceF = state.storePrice;
                    priceF.onComplete(price => { backing._price.text = price.displayPrice; });

                    // The toggle follows every emitted value. The text is set to OWNED only on
                    // true and is not put back to the price on false.
                    state.isPurchasedBool().subscribe(dt, purchased => {
                        backing._boughtToggle.setEnabled(purchased);
                        if (purchased) {
                            backing._price.text = "OWNED";
                        }
                    });
                });

                // Registered at once, even while the button is still hidden.
                backing._buyButton.onClick.subscribe(backing.gameObject, _ => {
                    eventStream.push(ScreenEventBuyExpBoostClicked.instance);
                });
            }

            /// <summary>
            /// Each activation starts a new 0.3 second scale-in from zero to full size, shaped by
            /// the serialized curve, and hands the tween to the game object's tracker.
            /// </summary>
            public void setActive(bool active) {
                backing.gameObject.SetActive(active);

                if (active) {
                    dt.track(
                        Tweener.tweenScale(backing.gameObject.transform, Vector3.zero, Vector3.one,
                            new Ease(appearEase.Evaluate), 0.3f
                        ).managed().play()
                    );
                }
            }
        }
    }

    /// <summary>
    /// Serializable wrapper so the binding can be held in a field as a UnityOption.
    /// </summary>
    [System.Serializable]
    public class BuyExperienceBoostBindingOpt : UnityOption<BuyExperienceBoostBinding> { }
}
