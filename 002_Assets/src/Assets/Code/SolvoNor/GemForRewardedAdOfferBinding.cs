/*
 * Shows a popup offering one gem for watching a rewarded video. Init builds one tween from the
 * serialized card, path and tint, which plays forward when the reactive active flag turns true and
 * in reverse when it turns false. Exit and tint clicks clear the flag. The watch button either
 * shows an ad or an info dialog, and a fully watched video adds one gem before the popup closes.
 */
using System;
using Assets.Code.Ads;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.path;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Tween.fun_tween.TweenTimeline;
using static com.beltelor.TLPLib.Tween.fun_tween.Tweener;
using Assets.Code.Currency;

namespace Assets.Code.SolvoNor
{
    public class GemForRewardedAdOfferBinding : MonoBehaviour
    {
        [SerializeField, NotNull] private UIClickForwarder _watchAdButton;
        [SerializeField, NotNull] private UIClickForwarder _exitButton;
        [SerializeField, NotNull] private Vector3PathBehaviour _path;
        [SerializeField, NotNull] private RectTransform _card;
        [SerializeField, NotNull] private Image _tint;

        /// <summary>
        /// Every subscription and tween play is registered in tracker, so disposing it stops
        /// everything the constructor set up.
        /// </summary>
        public class Init : IDisposable
        {
            public void Dispose() => tracker.Dispose();
            private readonly IDisposableTracker tracker = new DisposableTracker();

            public IRxVal<bool> isActive => _isActive;
            /// <summary>
            /// Showing and hiding only ever write this flag; the change subscription below does the
            /// actual work.
            /// </summary>
            private readonly IRxRef<bool> _isActive = RxRef.a(false);

            private readonly RewardedAds ads;
            private readonly RewardedPlacement placement;

            public Init(
                GemForRewardedAdOfferBinding backing, RewardedAds ads, string analyticsScreenName,
                VirtualPremiumCurrencyModule.Init gemModule, LazyVal<DialogFactory> dialogFactory
            ) {
                this.ads = ads;
                // The popup starts hidden and is enabled only when the flag becomes true.
                backing.gameObject.SetActive(false);
                placement = RewardedPlacements.GET_FREE_GEM;
                // The card spins in from 150 degrees below its rest Z rotation, so a rest Z of 10
                // starts at -140 and eases back to 10.
                var cardEulerAngles = backing._card.localRotation.eulerAngles;
                var tween = TweenManagerExts.@managed(
                    parallel(
                        tweenTransformByPath(backing._card, 0, 1, backing._path.path, Eases.backOut, 0.75f),
                        tweenLocalRotation(backing._card,
                            cardEulerAngles - VectorExts.withZ(Vector3.zero, 150), cardEulerAngles,
                            Eases.expoOut, 0.75f),
                        tweenColorAlpha(backing._tint, 0, backing._tint.color.a, Eases.quadIn, 0.375f)
                    ).build()
                );
                // Clicking the exit button or the dimmed tint behind the card both close the
                // offer.
                backing._exitButton.onClick
                    .join(backing._tint.uiClick())
                    .subscribe(tracker, _ => _isActive.value = false);

                Action noVideoAvailable = () => {
                    dialogFactory.strict.createShortInfo(
                        "No video ad available", "Close"
                    );
                    _isActive.value = false;
                };
                
                // Availability is checked again at click time, and if no ad is ready the same
                // no-video path runs.
                backing._watchAdButton.onClick.subscribe(tracker, __ => {
                    if (ads.rewardedAdAvailable(placement).value.isAvailable()) {
                        var res = ads.showRewarded(analyticsScreenName, placement);
                        var future = res.map(_ => _.videoWatched);
                        // An empty show result opens the no-video dialog. Otherwise the offer
                        // closes when the view ends, granting a gem only if the video was watched.
                        future.voidFold(noVideoAvailable, _ => _.onComplete(watched => {
                            if (watched) {
                                // Plays the currency animation for one gem, then adds that gem to
                                // the stored balance.
                                gemModule.transferBinding.strict.animateCurrency(1);
                                gemModule.model.value += 1;
                                _isActive.value = false;
                            }
                            else _isActive.value = false;
                        }));
                    }
                    else noVideoAvailable();
                });

                _isActive.changes().subscribe(tracker, tpl => {
                    var (wasActive, isActive) = tpl;
                    if (isActive) {
                        backing.gameObject.SetActive(true);
                        tracker.track(tween.play());
                    }
                    else {
                        // Disabling the object only after the reversed tween ends lets the card
                        // animate out instead of vanishing at once.
                        tracker.track(tween.play(false));
                        tween.onEnd.subscribeForOneEvent(tracker, _ => backing.gameObject.SetActive(false));
                    }
                });
            }

            /// <summary>
            /// Opens only when a rewarded ad is ready for the free-gem placement and does nothing
            /// otherwise.
            /// </summary>
            public void tryShow() {
                if (ads.rewardedAdAvailable(placement).value.isAvailable())
                    _isActive.value = true;
            }

            public void hide() => _isActive.value = false;
        }
    }
}
