/*
 * Runs the daily-reward screen. updateForChangeScreen rebuilds a row of five day cards from the
 * streak in dailyRewardsModel and wires the current card so that either the collect button or the
 * back button claims its reward once; onEnter then plays the intro. Claiming credits coins
 * (possibly doubled through a rewarded-ad popup) or boxes, reports analytics, shrinks the screen
 * while the current card moves to the middle slot, and flies coins or boxes to their counters. The
 * outro then shrinks the card and fires outroComplete, which unblocks screen events and switches
 * to the screen given to updateForChangeScreen.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.Code.Ads;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using DG.Tweening;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.animations;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;
using AdPlacement = com.beltelor.ObroVia.AdNetworks.RewardedPlacement;
using com.beltelor.ObroVia.LocalNotifications;
using DefaultScreen = Assets.Code.Screens.DefaultScreen;

namespace Assets.Code.Daily {

    public class DailyRewards : ScreenBehaviour {
        public NotificationTexts notificationTexts =>
            localNotificationTexts.randomLocalNotificationText("You've got a gift!", "Click on me and claim it now.");

        /// <summary>
        /// Cloned SHOWN_DAYS times under horizontalLine by reinit, one clone per shown day.
        /// </summary>
        [SerializeField] [NotNull] DailyRewardDayBinding dayBindingPrefab;
        [SerializeField] [NotNull] Transform horizontalLine;
        [SerializeField] [NotNull] UIClickForwarder collect;
        [SerializeField] [NotNull] SinusoidScale collectSinusoidScale;
        [SerializeField] [NotNull] GameObject boxPrefab;
        [SerializeField] [NotNull] private NotificationTextsLists localNotificationTexts;

        /// <summary>
        /// MID_DAY_INDEX is the middle of card indices 0..4 and is the slot the current card moves
        /// to during the claim animation.
        /// </summary>
        const int SHOWN_DAYS = 5;
        const int MID_DAY_INDEX = 2; //just a convenience... no magic numbers in the code :)

        private const string GROUP_SCALE_DOWN = "Scale Down";
        /// <summary>
        /// Tween settings for shrinking the whole screen root to zero in onRewardClaimAnimation;
        /// reinit restores the scale afterwards.
        /// </summary>
        [Group(GROUP_SCALE_DOWN), SerializeField]
        private float scaleDownDuration = 0.25f;
        [Group(GROUP_SCALE_DOWN), SerializeField]
        private Ease scaleDownEase = Ease.InCubic;

        private const string GROUP_MOVE_DAY_TO_CENTER = "Move Current Day to Center";
        /// <summary>
        /// Tween settings for moving the current card onto the middle card's position, skipped when
        /// it already is the middle card.
        /// </summary>
        [Group(GROUP_MOVE_DAY_TO_CENTER), SerializeField]
        private float moveDayToCenterDuration = 0.5f;
        [Group(GROUP_MOVE_DAY_TO_CENTER), SerializeField]
        private Ease moveDayToCenterEase = Ease.InOutBounce;

        private const string GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN = "Outro - current day scale down";
        /// <summary>
        /// Tween settings for the final shrink of the current card in outro, after which the card
        /// is destroyed.
        /// </summary>
        [Group(GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN), SerializeField]
        private float outroCurrentDayScaleDownDuration = 0.25f;
        [Group(GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN), SerializeField]
        private Ease outroCurrentDayScaleDownEase = Ease.Linear;

        /// <summary>
        /// Runtime controller built once per DailyRewards. updateForChangeScreen has to run before
        /// onEnter, because play reads currentDay from the days list that reinit fills.
        /// </summary>
        public class Init : DefaultScreen, GameUsableScreen, IScreenWithCoinsView {
            readonly DailyRewards backing;
            readonly FKRsStateModel gameModel;
            DailyRewardsModel dailyRewardsModel => gameModel.dailyRewardsModel;
            GameFreeBoxesModel gameFreeBoxesModel => gameModel.gameFreeBoxes;
            readonly GameCoinsModel gameCoinsModel;
            readonly GameCurrencyView.Init gameCoinsView;
            readonly BuyBoxButton.Init buyBoxButton;

            readonly Subject<Unit> backButtonClicked = new Subject<Unit>();
            readonly List<DailyRewardDayBinding> days = new List<DailyRewardDayBinding>();

            readonly com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream;
            /// <summary>
            /// Index into days of the card for the next unclaimed day. Only reinit sets it; while
            /// the streak fits in an int the match always happens at the first card, so it is 0.
            /// </summary>
            int currentDayIndex;
            readonly Option<SoundInfo> getBackForMoreCoinsSound;
            /// <summary>
            /// Starts false and turns true only when the coin flight begins, so the coins counter
            /// appears just for that animation.
            /// </summary>
            readonly IRxRef<bool> _coinsViewEnabled = RxRef.a(false);
            readonly GameObjectPool<GameObject> coinPool;
            readonly GameObjectPool<GameObject> boxPool;
            /// <summary>
            /// Captured before any animation runs, because the claim animation scales the root to
            /// zero and reinit must restore it.
            /// </summary>
            readonly Vector3 originalTransformScale;
            readonly RewardedAds ads;
            readonly AdPlacement doubleDailyPlacement = RewardedPlacements.DOUBLE_DAILY_REWARD;
            readonly FreeCoinsPopup freeCoinsPopup;
            readonly Subject<Unit> outroComplete = new Subject<Unit>();
            readonly ImmutableArray<WorldModel> worlds;
            readonly LORVARELAnalytics analytics;
            readonly SoundInfo coinCollectAudio;
            readonly DailyCarRewardEnabled dailyCarRewardEnabled;

            /// <summary>
            /// Returning false keeps this screen out of the navigation history, so going back never
            /// returns to it.
            /// </summary>
            public override bool recordInHistory(IScreen<ScreensEnum> newScreen) {
                return false;
            }

            public override bool backButtonEnabled => false;
            public override GameObject gameObject => backing.gameObject;
            /// <summary>
            /// Only valid after reinit has filled days.
            /// </summary>
            DailyRewardDayBinding currentDay => days[currentDayIndex];

            public Init(
                DailyRewards backing, FKRsStateModel gameModel, GameCurrencyView.Init gameCoinsView,
                GameCoinsModel gameCoinsModel, BuyBoxButton.Init buyBoxButton, SoundInfo coinCollectAudio, com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream,
                Option<SoundInfo> getBackForMoreCoinsSound, GameObjectPool<GameObject> coinPool, RewardedAds ads,
                FreeCoinsPopupPrefab freeCoinsPopupPrefab, ImmutableArray<WorldModel> worlds,
                LORVARELAnalytics analytics, DailyCarRewardEnabled dailyCarRewardEnabled
            ) : base(ScreensEnum.DailyReward) {
                this.backing = backing;
                this.gameModel = gameModel;
                this.gameCoinsModel = gameCoinsModel;
                this.gameCoinsView = gameCoinsView;
                this.buyBoxButton = buyBoxButton;
                this.coinCollectAudio = coinCollectAudio;
                this.eventStream = eventStream;
                this.getBackForMoreCoinsSound = getBackForMoreCoinsSound;
                this.coinPool = coinPool;
                this.ads = ads;
                this.worlds = worlds;
                this.analytics = analytics;
                this.dailyCarRewardEnabled = dailyCarRewardEnabled;
                // The popup is cloned once under the screen's transform and reused for every
                // claim.
                this.freeCoinsPopup = freeCoinsPopupPrefab.prefab.clone(parent: backing.transform, worldPositionStays: false);
                // Box icons for the box flight come from this pool; new instances are made from
                // boxPrefab.
                this.boxPool = GameObjectPool.a(GameObjectPool.Init<GameObject>.withReparenting(
                    $"Box {nameof(GameObjectPool)}",
                    () => UnityEngine.Object.Instantiate(backing.boxPrefab)
                ));
                // The pulsing on the collect button stays off until play has finished scaling the
                // button in.
                backing.collectSinusoidScale.enabled = false;
                originalTransformScale = backing.transform.localScale;
            }

            public Init updateForChangeScreen(GameUsableScreen nextScreen) {
                // Rebuilds the cards for the current streak, then waits for a single
                // outroComplete. That handler lifts the event block set by play and requests the
                // switch to nextScreen; it lives only as long as the screen's GameObject.
                reinit();
                outroComplete.subscribeForOneEvent(backing.gameObject.asDisposableTracker(), _ => {
                    _blockScreenEvents.value = false;
                    eventStream.push(new ScreenEventChangeToScreen(nextScreen));
                });
                return this;
            }

            public override void onEnter() {
                base.onEnter();
                play();
            }

            public void Dispose() {
            }

            void reinit() {
                // set all up from scratch if somehow called more than once
                foreach (DailyRewardDayBinding binding in days) {
                    if (binding)
                        UnityEngine.Object.Destroy(binding.gameObject);
                }
                days.Clear();

                // reset the root transform, so we can scale down later
                backing.transform.localScale = originalTransformScale;

                uint streakLengthUint = dailyRewardsModel.streakLength;
				// Casting a uint above int.MaxValue gives a negative int, which is clamped to 0.
				int streakLength = Math.Max((int) streakLengthUint, 0);
                // Starts at the streak, so the coin icon tier grows with the absolute day number.
                // With three tiers and a streak of 1, the first coin card uses tier 1 and later
                // cards stay at tier 2, the clamped last index.
                int coinsShown = streakLength;
                int boxesShown = 0;
                for(int i = 0; i < SHOWN_DAYS; i++) {
                    DailyRewardDayBinding day = backing.dayBindingPrefab.clone(parent: backing.horizontalLine);
                    days.Add(day);
                    // With a streak of 3 the cards show Day 4 to Day 8, and the first card, day
                    // index 3, equals the streak.
                    int actualDayIndex = i + streakLength;
                    int daysNumber = actualDayIndex + 1; // Set the number of days starting from 1
                    day.gameObject.SetActive(true);
                    day.dayText.text = $"Day {daysNumber}";
                    DailyRewardsModel.DailyReward reward = DailyRewardsModel.getDailyRewardByDay(daysNumber, worlds, dailyCarRewardEnabled);

                    // A checkmark marks days whose index is below the streak, which are already
                    // claimed.
                    day.checkmark.SetActive(streakLengthUint > actualDayIndex);
                    // The card whose day index equals the streak is the claimable one. The
                    // subscription joins the collect clicks with back presses, so whichever comes
                    // first claims; the lambda captures this iteration's reward, card and day
                    // number.
                    if(streakLengthUint == actualDayIndex) {
                        day.activeBackground.SetActive(true);
                        currentDayIndex = i;
                        (backing.collect.onClick.join(backButtonClicked))
                            .subscribeForOneEvent(backing.gameObject.asDisposableTracker(), _ => onCollectClicked(reward, day, daysNumber));
                        // do not start collect animation yet!
                    }
                    day.passiveBackground.SetActive(streakLengthUint != actualDayIndex);
                    // Runs once for each coin reward on the left side of the reward; box rewards
                    // are on the right.
                    foreach(DailyRewardsModel.DailyReward.CoinReward c in reward.reward.leftValue) {
                        day.coinRewardTiers[Math.Min(coinsShown, day.coinRewardTiers.Count - 1)].SetActive(true);
                        // If a day carried both coins and a box, the box text set below would
                        // overwrite this amount.
                        day.dayAmount.text = createCoinDayText(c.amount);
                        coinsShown++;
                    }
                    if(reward.reward.isRight) {
                        day.boxesRewardTiers[Math.Min(boxesShown, day.boxesRewardTiers.Count - 1)].SetActive(true);
                        day.dayAmount.text = "Suprise Box!";
                        boxesShown++;
                    }
                }
            }

            private static string createCoinDayText(int coinAmount) => $"{coinAmount}";

            /// <summary>
            /// Handles coin and box rewards separately; each calls onRewardClaim, which updates the
            /// model and runs the claim animation.
            /// </summary>
            private void onCollectClicked(DailyRewardsModel.DailyReward reward, DailyRewardDayBinding day, int dayNumber) {
                Duration coinTransferAnimationDuration = 2.seconds();

                foreach(DailyRewardsModel.DailyReward.CoinReward c in reward.reward.leftValue) {
                    // only show the popup, if there is an ad ready to be shown
                    if(ads.rewardedAdAvailable(doubleDailyPlacement).value.isAvailable()) {
                        freeCoinsPopup.show(c.amount).onComplete(popupResult => {
                            switch(popupResult) {
                                case FreeCoinsPopup.PopupResult.CloseClicked:
                                    startCoinAnimation(c.amount, watchedAd: false);
                                    break;
                                case FreeCoinsPopup.PopupResult.OkClicked:
                                    // If showRewarded yields nothing, the result is a completed
                                    // false; otherwise it waits for whether the video was watched.
                                    Future<bool> watchedAd = ads.showRewarded(this.analyticsScreenName(), doubleDailyPlacement).fold(
                                        () => Future.successful(false),
                                        r => r.videoWatched
                                    );
                                    watchedAd.onComplete(watched => {
                                        // A 50-coin reward becomes 100 when the video was watched;
                                        // the card text is updated to the credited amount before
                                        // the flight.
                                        int coinAmount = watched ? c.amount * 2 : c.amount;
                                        day.dayAmount.text = createCoinDayText(coinAmount);
                                        startCoinAnimation(coinAmount, watched);
                                    });
                                    break;
                            }
                        });
                    }
                    else {
                        startCoinAnimation(c.amount, watchedAd: false);
                    }

                    // The saved balance is raised and written to disk before any animation, while
                    // viewValue rises only when the flight finishes, so the shown counter catches
                    // up visually.
                    void startCoinAnimation(int coinAmount, bool watchedAd) {
                        gameCoinsModel.savedValue += coinAmount;
                        CurrencyModel.saveOnDisk();
                        analytics.report(new AE_Coins(true, coinAmount, AE_Coins.Action.DailyReward));
                        analytics.report(new AE_DailyRewards(dayNumber, watchedAd));

                        onRewardClaim().onComplete(__ => {
                            _coinsViewEnabled.value = true;
                            // Fifteen coins always fly, whatever the amount; the amount only
                            // changes viewValue.
                            int coinCount = 15;
                            CoinTransferAnimation.spawnNewCoins(
                                    coinCount, coinTransferAnimationDuration, coinCollectAudio, currentDay.transform,
                                    coinPool, () => gameCoinsView.iconTransform.position)
                                .subscribeForOneEvent(backing.gameObject.asDisposableTracker(), _ => {
                                    gameCoinsModel.viewValue += coinAmount;
                                    // The outro waits for the counter's tween to finish so the
                                    // screen doesn't leave mid-count.
                                    ASync.WithDelay(gameCoinsView.currencyTweenDuration, outro);
                                });
                        });
                    }
                }

                foreach(DailyRewardsModel.DailyReward.BoxReward boxReward in reward.reward.rightValue) {
                    buyBoxButton.isActive.value = true;
                    // NOTE: hack! without this, the box count in bought boxes won't update
                    // if we earn a new box w/o buying any
                    gameFreeBoxesModel.savedBoxes += boxReward.amount;

                    onRewardClaim().onComplete(_ => {
                        int boxCount = boxReward.amount;
                        CoinTransferAnimation.spawnNewCoins(
                                boxCount, coinTransferAnimationDuration, coinCollectAudio, currentDay.transform, boxPool,
                                () => buyBoxButton.transform.position)
                            .subscribeForOneEvent(backing.gameObject.asDisposableTracker(), __ => gameFreeBoxesModel.viewBoxes++);
                        // Unlike the coin path, the outro here starts after a fixed 2.5 seconds
                        // instead of waiting for the flight event.
                        ASync.WithDelay(coinTransferAnimationDuration + 500.millis(), outro);
                    });
                }
            }

            /// <summary>
            /// The model is updated before the animation starts, so the claim is recorded even if
            /// the animation never completes.
            /// </summary>
            Future<Unit> onRewardClaim() {
                dailyRewardsModel.claimReward();
                return onRewardClaimAnimation();
            }

            Future<Unit> onRewardClaimAnimation() => Future<Unit>.async(promise => {
                // Reparenting takes the card out of the root that is about to shrink, so it stays
                // visible on its own.
                currentDay.transform.SetParent(backing.transform.parent);
                currentDay.checkmarkBox.gameObject.SetActive(false);
                currentDay.checkmark.SetActive(false);
                backing.transform.DOScale(Vector3.zero, backing.scaleDownDuration).SetEase(backing.scaleDownEase);
                // The middle card is already in place, so the future completes at once without a
                // move tween.
                if (currentDayIndex == MID_DAY_INDEX) {
                    promise.complete(F.unit);
                    return;
                }
                currentDay.transform.DOMove(days[MID_DAY_INDEX].transform.position, backing.moveDayToCenterDuration)
                    .SetEase(backing.moveDayToCenterEase)
                    .OnComplete(() => {
                        promise.complete(F.unit);
                    });
            });

            // actually this is the exit animation for the screen.
            private void outro() {
                // outroComplete is pushed only after the shrink tween ends and the card is
                // destroyed.
                currentDay.transform.DOScale(Vector3.zero, backing.outroCurrentDayScaleDownDuration)
                    .SetEase(backing.outroCurrentDayScaleDownEase)
                    .OnComplete(() => {
                        UnityEngine.Object.Destroy(currentDay.gameObject);
                        outroComplete.push(F.unit);
                    });
            }

            private void play() {
                // Screen events stay blocked until the outroComplete handler set in
                // updateForChangeScreen lifts the block.
                _blockScreenEvents.value = true;
                backing.collect.transform.localScale = Vector3.zero;
                getBackForMoreCoinsSound.playIfSet();
                // One frame later the current card's checkmark pops in, then the collect button,
                // and only after that does the button start pulsing.
                ASync.NextFrame(() => {
                    currentDay.checkmark.transform.localScale = Vector3.zero;
                    currentDay.checkmark.gameObject.SetActive(true);
                    currentDay.checkmark.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(() => {
                        backing.collect.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(() => {
                            backing.collectSinusoidScale.enabled = true;
                        });
                    });
                });
            }

            public override bool handleBack() {
                // A back press acts as a collect click through the joined stream in reinit, and
                // any open popup is asked to close; returning true marks the press as handled.
                backButtonClicked.push(F.unit);
                freeCoinsPopup.tryClose();
                return true;
            }

            /// <summary>
            /// Exposes this screen's coin-view flags: only the coins view can turn on, while the
            /// experience and premium currency views stay off.
            /// </summary>
            public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);
            public IRxVal<bool> coinsViewEnabled => _coinsViewEnabled;
            public IRxVal<bool> expViewEnabled => RxVal.cached(false);
            public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);
        }
    }
}
