/*
 * Car-select screen with a fixed row of car buttons, a large preview and a select button; tapping
 * a locked car opens a popup offering a rewarded ad or coins. Init pairs each car, in world order,
 * with the button at the same index and keeps exactly one button highlighted. The current choice
 * lives in a local reactive ref that mirrors into the shared selectedCar and redraws the preview.
 * CarUnlockPopup turns its three buttons into one future, and handleBack closes an open popup
 * before falling back to the base behavior. Coin purchases only push the car through
 * unlockCarWithCoins for outside code to handle.
 */
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.UI;
using Assets.modules.module_sounds;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Extensions.UIExts;
using static com.beltelor.TLPLib.Tween.fun_tween.Tweener;

namespace Assets.Code.Screens.Forwarded
{
    public class CarSelectScreenSolvonor : CarSelectScreenBase
    {
        [SerializeField, NotNull] Assets.Code.UI.CarButtonSolvonor[] carButtons;
        [SerializeField, NotNull] CarSpritesDisplay carPreview;
        [SerializeField, NotNull] UIClickForwarder selectButton;
        [SerializeField, NotNull] CarUnlockPopup unlockPopup;
        [SerializeField, NotNull] SoundInfo carUnlockedSound;

        [System.Serializable]
        class CarUnlockPopup
        {
            /// <summary>
            /// Which button ended one showing of the popup.
            /// </summary>
            public enum Result { WatchAd, BuyWithCoins, Close }

            [SerializeField, NotNull] ToggleBinding _watchAd;
            [SerializeField, NotNull] UIClickForwarder _payCoins, _closeButton;
            [SerializeField, NotNull] Text _coinPrice;

            [SerializeField, NotNull] GameObject _baseGO;

            /// <summary>
            /// Holds a promise only while the popup is open; tryClose reads it to tell whether
            /// there is anything to close.
            /// </summary>
            Option<Promise<Result>> popupPromise = F.none<Promise<Result>>();

            /// <summary>
            /// Returns a future that completes with the first button pressed; the ad button is
            /// disabled and left unsubscribed when no ad is available.
            /// </summary>
            public Future<Result> showPopup(bool adAvailable, int price) {
                var dt = new DisposableTracker();

                baseGO.SetActive(true);
                coinPrice.text = price.ToString();
                watchAd.setEnabled(adAvailable);

                // The promise is stored here so tryClose can complete it from outside the popup.
                var f = Future<Result>.async(p => {
                    popupPromise = p.some();
                    if (adAvailable) watchAd.uiClick.subscribe(dt, _ => p.complete(Result.WatchAd));
                    payCoins.onClick.subscribe(dt, _ => p.complete(Result.BuyWithCoins));
                    closeButton.onClick.subscribe(dt, _ => p.complete(Result.Close));
                });
                // On any result the popup hides, the pending promise is cleared and every button
                // subscription is disposed, so the next showPopup starts fresh.
                f.onComplete(_ => {
                    baseGO.SetActive(false);
                    popupPromise = F.none<Promise<Result>>();
                    dt.Dispose();
                });
                return f;
            }

            /// <summary>
            /// Returns true after completing an open popup with Close, or false when none is
            /// pending, which lets handleBack fall through.
            /// </summary>
            public bool tryClose() {
                Promise<Result> p;
                if (popupPromise.valueOut(out p)) {
                    p.complete(Result.Close);
                    return true;
                }
                else return false;
            }

            public ToggleBinding watchAd => _watchAd;
            public UIClickForwarder payCoins => _payCoins;
            public UIClickForwarder closeButton => _closeButton;
            public Text coinPrice => _coinPrice;
            public GameObject baseGO => _baseGO;
        }

        /// <summary>
        /// Only world, ads, the material factory, selectedCar and config are passed on; the cast
        /// throws if config is not an FKRsGameConfig.
        /// </summary>
        public override CarSelectScreenBase.Init createScreen(
            WorldModel world, IGameSpecificConfig config,
            RewardedAds ads, LORVARELAnalytics analytics,
            Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt,
            Camera canvasCamera, IRxVal<ScreenPosition> mouse,
            Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled,
            CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar
        ) => new Init(this, world, ads, carMaterialFactory, selectedCar, (FKRsGameConfig)config);

        public class Init : CarSelectScreenBase.Init, IScreenWithCoinsView
        {
            readonly CarSelectScreenSolvonor backing;
            /// <summary>
            /// Used both to check ad availability and to show the ad.
            /// </summary>
            readonly RewardedPlacement placement = RewardedPlacements.UNLOCK_CAR_FROM_CAR_SELECT_SCREEN;
            public IObservable<CarsSkinModel> unlockCarWithCoins => _unlockCarWithCoins;
            /// <summary>
            /// Receives a car when the player picks the coin option; this screen neither charges
            /// coins nor unlocks the car on that path.
            /// </summary>
            readonly Subject<CarsSkinModel> _unlockCarWithCoins = new Subject<CarsSkinModel>();

            public SoundInfo carUnlockedSound => backing.carUnlockedSound;

            public Init(
                CarSelectScreenSolvonor backing,
                WorldModel world, RewardedAds ads,
                CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar, FKRsGameConfig gameConfig
            ) : base(backing, screenType: ScreensEnum.CarSelect) {
                this.backing = backing; {
                    var unlockPopup = this.backing.unlockPopup;
                    // Hidden at start; showPopup is what makes it visible.
                    unlockPopup.baseGO.SetActive(false);

                    var cars = world.carsSkinModels.value;
                    // The first car is the default choice, so the car array must not be empty.
                    var selectedCarInner = RxRef.a(cars[0]);
                    // Every change of the local choice is copied into the shared selectedCar as a
                    // present value.
                    selectedCarInner.subscribe(tracker, car => selectedCar.value = car.some());

                    // Highlights the given button and clears the highlight on every other one.
                    void selectCarButton(CarButtonSolvonor btn) {
                        foreach (var _btn in backing.carButtons)
                            _btn.setSelected(_btn == btn);
                    }

                    backing.carPreview.showCarSprite.value = true;
                    // Matches the highlight to the default choice, cars[0].
                    selectCarButton(backing.carButtons[0]);

                    for (var i = 0; i < cars.Length; i++) {
                        // Example: with 5 cars and 4 buttons, at i = 4 the length 4 is less than
                        // 5, so an error is logged and the loop stops; the fifth car gets no
                        // button.
                        if (this.backing.carButtons.Length < i + 1) {
                            Log.d.error($"There are more cars than buttons at {nameof(CarSelectScreenSolvonor)}");
                            break;
                        }

                        var car = cars[i];
                        var btn = this.backing.carButtons[i];

                        btn.setCarWithCurrentParts(car, carMaterialFactory, 30f);
                        btn.showCarSprite.value = true;

                        {
                            var origPosition = btn.arrow.localPosition;
                            // The arrow bounces between its resting spot and a point 50 units to
                            // the right.
                            var nextPosition = origPosition + Vector3.right * 50f;

                            // One cycle eases from the offset back to rest in 0.25 s, then moves
                            // linearly out to the offset in 0.5 s, so it takes 0.75 s and loops
                            // forever; the tracker disposes it with the screen.
                            var tween = TweenTimeline.sequential(
                                    Tweener.tweenLocalPosition(
                                        btn.arrow, nextPosition, origPosition, Eases.cubicOut, duration: 0.25f
                                    ),
                                    Tweener.tweenLocalPosition(
                                        btn.arrow, origPosition, nextPosition, Eases.linear, duration: 0.5f
                                    )
                                )
                                .build().managed(TweenManager.Loop.forever())
                                .play();

                            tracker.track(tween);
                        }


                        // Copies the loop index so each closure keeps its own value.
                        var idxInWorld = i;
                        // A car counts as unlocked if its own flag is set or its world position is
                        // below unlockedCarCount; with a count of 2, cars 0 and 1 are unlocked
                        // whatever their flags say.
                        bool IsUnlocked(bool unlocked) => unlocked || idxInWorld < world.binding.unlockedCarCount;
                        void selectCar() {
                            selectCarButton(btn);
                            selectedCarInner.value = car;
                        }

                        // The lock overlay updates when the car's flag changes; unlockedCarCount
                        // is only read at those moments.
                        car.isUnlocked.subscribe(tracker, unlocked => btn.setLocked(!IsUnlocked(unlocked)));

                        btn.gameObject.uiClick().subscribe(tracker, _ => {
                            if (IsUnlocked(car.isUnlocked.value)) selectCar();
                            else {
                                // Ad availability is sampled once, when the popup opens.
                                var watchAd = ads.rewardedAdAvailable(placement).value.isAvailable();
                                var popupResult = unlockPopup
                                    .showPopup(watchAd, gameConfig.carSelectCfg.newCarUnlockingModel.carUnlockPriceRange.from);
                                popupResult.onComplete(result => {
                                    switch (result) {
                                        case CarUnlockPopup.Result.WatchAd:
                                            // For each result the ad call yields, the car is
                                            // unlocked and the sound played only if the video was
                                            // fully watched; the car is not selected here.
                                            foreach (var adRes in ads.showRewarded(baseScreenName, placement))
                                                adRes.videoWatched.onComplete(watched => {
                                                    if (watched) {
                                                        car.unlockPermanently();
                                                        carUnlockedSound.playIfSet();
                                                    }
                                                });
                                            break;
                                        case CarUnlockPopup.Result.BuyWithCoins:
                                            _unlockCarWithCoins.push(car);
                                            break;
                                        case CarUnlockPopup.Result.Close:
                                            break;
                                        // Not reached for any of the three defined results.
                                        default: return;
                                    }
                                });
                            }
                        });
                    }

                    // Redraws the preview at size 45, while the buttons use 30, each time the
                    // choice changes.
                    selectedCarInner.subscribe(tracker, car => {
                        selectedCarInner.value = car;
                        backing.carPreview.setCarWithCurrentParts(car, carMaterialFactory, 45f);
                    });

                    // Reports the currently chosen car, locked or not, through the base class's
                    // _carClick.
                    backing.selectButton.onClick.subscribe(tracker, _ => { _carClick.push(selectedCarInner.value); });
                }
            }


            /// <summary>
            /// A back press closes an open popup and stops there; only with no popup open does the
            /// base screen handle it.
            /// </summary>
            public override bool handleBack() =>
                backing.unlockPopup.tryClose() || base.handleBack();

            public override GameObject gameObject => backing.gameObject;
            public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some((IScreenWithCoinsView)this);

            /// <summary>
            /// All three currency views stay visible on this screen at all times.
            /// </summary>
            public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
            public IRxVal<bool> expViewEnabled => RxVal.cached(true);
            public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(true);
        }
    }
}
