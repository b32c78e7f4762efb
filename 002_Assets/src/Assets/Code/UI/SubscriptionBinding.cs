/*
 * Drives an in-game subscription banner. The MonoBehaviour holds only inspector references and
 * tuning values, and the nested Init class wires reactive values to them. A requested display
 * state (Closed, Minimal or TopBarVisible) moves the banner between three collapsed positions, and
 * an expanded flag opens and closes the full window with DOTween sequences. Before the window can
 * be closed it must be unlocked by a countdown, a parental gate or an active subscription. After
 * the gate, a subscribe step swaps the pitch panel for three subscribe buttons. The key animation,
 * icon pulses, cross-promo icon downloads and analytics reports all hang off the same shared
 * flags, and every subscription is registered with the tracker passed to Init.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.animations;
using com.beltelor.TLPLib.Components.Swiping;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Net;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.validations;
using DG.Tweening;
using JetBrains.Annotations;
using Smooth.Pools;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;
using Tweener = DG.Tweening.Tweener;
using FunTweener = com.beltelor.TLPLib.Tween.fun_tween.Tweener;
using FunEase = com.beltelor.TLPLib.Tween.fun_tween.Ease;

namespace Assets.Code.UI
{
    /// <summary>
    /// Has no behaviour of its own; Init reads all of these fields through its backing reference.
    /// </summary>
    public class SubscriptionBinding : MonoBehaviour
    {
        /// <summary>
        /// Clicking it sets expanded to true. On expand it moves 1000 units up from its starting
        /// local Y, and on collapse it moves back.
        /// </summary>
        [SerializeField, NotNull] UIClickForwarder subscribeOpenButton;
        /// <summary>
        /// Shown only while the display state is not Closed, no subscription is active and the
        /// window is collapsed.
        /// </summary>
        [SerializeField, NotNull] UIClickForwarder key;
        /// <summary>
        /// A click closes the window only once the timer has passed, the gate has passed or a
        /// subscription is active. It is visible only when the gate has passed, there is no
        /// subscription, the server is not being contacted and the window is expanded.
        /// </summary>
        [SerializeField, NotNull] UIClickForwarder closeClick;
        [SerializeField, NotNull] UIClickForwarder authorizeButton;
        [SerializeField, NotNull] UIClickForwarder openSubscriptionsButton;
        [SerializeField, NotNull] UIClickForwarder alreadySubscribedButton;

        /// <summary>
        /// Shows the remaining whole seconds of the countdown while the window is still locked.
        /// </summary>
        [SerializeField, NotNull] Text timerText;
        /// <summary>
        /// Together with the next two fields, these are the banner's Y targets for Closed, Minimal
        /// and TopBarVisible, picked by targetYPos.
        /// </summary>
        [SerializeField] float closedYPos;
        [SerializeField] float minimalYPos;
        [SerializeField] float topVisibleYPos;
        /// <summary>
        /// Anchored Y the banner tweens to when the window expands.
        /// </summary>
        [SerializeField] float expandedYPos = 440;

        /// <summary>
        /// Shared duration of the banner move, the open-button move and the click-blocker fade
        /// during expand and collapse.
        /// </summary>
        [SerializeField] float animationTime = 0.6f;
        [SerializeField, NotNull] SwipeMonoBehaviour swipeListener;

        [SerializeField, NotNull, FormerlySerializedAs("expendableBanner")]
        RectTransform expandableBanner;

        [SerializeField, NotNull] RectTransform subButtonParent;
        /// <summary>
        /// Duration of the banner move between display states and of the more-games text move.
        /// </summary>
        [SerializeField] float screenSwitchAnimationTime;
        /// <summary>
        /// The text uses this Y only when the state is TopBarVisible and the window is collapsed,
        /// and textPositionHidden otherwise.
        /// </summary>
        [SerializeField] float textPositionVisible;
        [SerializeField] float textPositionHidden;
        [SerializeField, NotNull] RectTransform moreGamesText;
        [SerializeField, NotNull] RectTransform keyImage;
        [SerializeField, NotNull] RectTransform keyChainImage;
        /// <summary>
        /// Used only on devices without an accelerometer, as the duration of the fallback key
        /// rotation.
        /// </summary>
        [SerializeField] float keyAnimDuration = 6;
        /// <summary>
        /// Pause between the end of the expand move and the scale-in of the subscribe buttons.
        /// </summary>
        [SerializeField] float authorizeButtonDelay;
        /// <summary>
        /// Fades between transparent and its designed color. It stays active from the start of an
        /// expand until the end of a collapse.
        /// </summary>
        [SerializeField, NotNull] Image clickBlocker;
        [SerializeField, NotNull] Image closeImage;
        /// <summary>
        /// Index 0 always gets the current game's icon. Later entries are filled in order by
        /// cross-promo downloads, so the array must not be empty.
        /// </summary>
        [SerializeField, NotNull, NonEmpty] SubscriptionWindowIconBinding[] icons;

        [SerializeField, NotNull] Texture2D currentGameIcon;
        /// <summary>
        /// Relative Y offset of the endlessly looping bob that plays while the banner rests in
        /// Minimal.
        /// </summary>
        [SerializeField] float startScreenWindowAnimationYPositionDelta = -14.11f;
        [SerializeField] float startScreenWindowAnimationDuration = 1;

        // Animation/Misc
        [SerializeField, NotNull] AnimationCurve keyAnimCurve;
        [SerializeField, NotNull] AnimationCurve subscriptionWindowAnimCurve;

        [SerializeField, NotNull] SinusoidScale subscribeButtonScaleAnimation;
        /// <summary>
        /// Scales the per-frame lerp factor. At 60 fps with the value 2, each frame closes about
        /// 2/60, or roughly 3.3%, of the gap to the target angle.
        /// </summary>
        [SerializeField] float keyMovementTimeScaleMultiplier = 2;
        /// <summary>
        /// Degrees the key must turn in one frame before the key-move sound plays.
        /// </summary>
        [SerializeField] float keyAngleMoveThresholdForSound = 5f;
        [SerializeField] float iconsAnimationTimeOffset;
        [SerializeField] float subButtonAnimationDuration;
        [SerializeField] Ease subButtonEase;
        /// <summary>
        /// Together with maxRotationAngle, clamps the accelerometer-driven key angle.
        /// </summary>
        [SerializeField] float minRotationAngle = -60f;
        [SerializeField] float maxRotationAngle = 10f;
        [SerializeField, NotNull] GameObject subscribeTextNormalGO;
        [SerializeField, NotNull] GameObject subscribeTextSubbedGO;
        [SerializeField, NotNull] GameObject pitchTextTestA;
        [SerializeField, NotNull] GameObject pitchTextTestB;

        /// <summary>
        /// With the next two objects, exactly one is active at a time. The contacting panel wins
        /// whenever the server is being contacted, the button panel shows in the subscribe step,
        /// and the pitch panel shows otherwise.
        /// </summary>
        [SerializeField, NotNull] GameObject statePitch;
        [SerializeField, NotNull] GameObject stateSubscribeButtons;
        [SerializeField, NotNull] GameObject stateContactingServer;
        [SerializeField, NotNull] SoundInfo keyMove;
        [SerializeField, NotNull] SoundInfo rollDown;
        [SerializeField, NotNull] SoundInfo rollUp;
        /// <summary>
        /// Acts as the template and the first button; Init clones it twice under the same parent.
        /// </summary>
        [SerializeField, NotNull] SubscriptionWindowSubscribeButton subscribeButton;

        /// <summary>
        /// Constructing this wires all banner behaviour. After that, the owner drives it through
        /// setDisplayState, authorize, handleBack and isActive.
        /// </summary>
        public class Init
        {
            readonly SubscriptionBinding backing;

            /// <summary>
            /// The serialized button is the first; subButton2 and subButton3 are clones made in the
            /// constructor.
            /// </summary>
            public SubscriptionWindowSubscribeButton subButton1 => backing.subscribeButton;
            public readonly SubscriptionWindowSubscribeButton subButton2, subButton3;
            /// <summary>
            /// The raw requested state. The banner animation listens to a filtered version that
            /// downgrades TopBarVisible to Minimal while subscribed.
            /// </summary>
            readonly IRxRef<DisplayState> displayState;

            /// <summary>
            /// Pushed both by the authorize button and by handleBack when a back press arrives
            /// while the window is still locked.
            /// </summary>
            readonly Subject<Unit> _authorizeClicked = new Subject<Unit>();
            public IObservable<Unit> authorizeClicked => _authorizeClicked;


            public IObservable<Unit> alreadySubscribedClicked => backing.alreadySubscribedButton.onClick;

            readonly IRxVal<bool> subscriptionActive;
            /// <summary>
            /// Starts true. The key animation runs only while this and the internal
            /// animations-enabled flag are both true.
            /// </summary>
            public readonly IRxRef<bool> isActive;

            /// <summary>
            /// Set by the open button or a swipe and cleared by closing or back. Each change runs
            /// expand.
            /// </summary>
            readonly IRxRef<bool> expanded;
            /// <summary>
            /// Becomes true when the countdown coroutine finishes and is never reset here.
            /// </summary>
            readonly IRxRef<bool> timerPassed;
            /// <summary>
            /// Set only through authorize().
            /// </summary>
            readonly IRxRef<bool> parentalGatePassed;
            /// <summary>
            /// Turned on by the open-subscriptions button. It is turned off at the end of a
            /// collapse and on every contactingServer emission.
            /// </summary>
            readonly IRxRef<bool> isSubscribeStep;
            public readonly IDisposableTracker tracker;

            /// <summary>
            /// True from the start of an expand or collapse until that sequence's final callback
            /// runs.
            /// </summary>
            bool isAnimating;

            /// <summary>
            /// Each clone is placed under the template's own parent, so all three buttons share one
            /// layout.
            /// </summary>
            SubscriptionWindowSubscribeButton newSubButton() => backing.subscribeButton.clone(parent: backing.subscribeButton.transform.parent);

            /// <summary>
            /// Builds a fresh tween on each call that scales the button parent from zero to one.
            /// </summary>
            Tweener subButtonTween() =>
                backing.subButtonParent.transform.DOScale(Vector3.one, backing.subButtonAnimationDuration)
                    .SetEase(backing.subButtonEase)
                    .ChangeStartValue(Vector3.zero);

            /// <summary>
            /// Each pass shows the ceiling of the remaining seconds, subtracts one and waits one
            /// second. For example, 2.5 shows 3, then 2, then 1, and after the third wait -0.5 ends
            /// the loop and the callback runs. A duration of zero or less calls the callback at
            /// once.
            /// </summary>
            IEnumerator countdownCoroutine(Duration timerDuration, System.Action onTimerEnded) {
                var seconds = timerDuration.seconds;

                while (seconds > 0) {
                    backing.timerText.text = Mathf.CeilToInt(seconds).ToString();
                    seconds--;
                    yield return wait;
                }

                onTimerEnded();
            }

            const int timerTick = 1;

            /// <summary>
            /// One cached wait object is reused for every tick; its one-second length matches the
            /// decrement of one per loop.
            /// </summary>
            readonly WaitForSeconds wait = new WaitForSeconds(timerTick);

            /// <summary>
            /// Covers only the three collapsed states; the expanded position comes from
            /// expandedYPos instead.
            /// </summary>
            float targetYPos(DisplayState state) {
                switch (state) {
                    case DisplayState.Closed: return backing.closedYPos;
                    case DisplayState.Minimal: return backing.minimalYPos;
                    case DisplayState.TopBarVisible: return backing.topVisibleYPos;
                    default: throw new System.ArgumentOutOfRangeException(nameof(state), state, null);
                }
            }

            public void setDisplayState(DisplayState state) {
                displayState.value = state;
            }

            /// <summary>
            /// Returns false when the banner is inactive or collapsed, so the caller handles the
            /// back press itself. While locked, it consumes the press by raising the authorize
            /// request; otherwise it collapses and returns the current isAnimating.
            /// </summary>
            public bool handleBack() {
                if (!backing.gameObject.activeSelf || !expanded.value) {
                    return false;
                }

                // This is the inverse of the tryClose condition: none of timer, gate or
                // subscription has unlocked closing.
                if (!timerPassed.value && !parentalGatePassed.value && !subscriptionActive.value)
                {
                    _authorizeClicked.push(F.unit);
                    return true;
                }

                expanded.value = false;
                return isAnimating;
            }

            public void authorize() {
                parentalGatePassed.value = true;
            }

            void toggleIcons(bool active) {
                foreach (var icon in backing.icons) {
                    icon.gameObject.SetActive(active);
                }
            }

            /// <summary>
            /// Uses opt on the not-Closed test, so the expanded flag is only wrapped as a value
            /// while the banner is in a non-Closed state.
            /// </summary>
            public Option<bool> isVisibleAndExpanded => (displayState.value != DisplayState.Closed).opt(expanded.value);

            public Init(
                SubscriptionBinding backing, LORVARELAnalytics analytics, IRxVal<bool> subscriptionActive,
                IRxVal<bool> contactingServer, SubscriptionData data, Option<TLPXPromoStatefulConfig> xpromo,
                IDisposableTracker tracker
            ) {
                this.backing = backing;
                // The clones are made first so the array below holds all three buttons for the
                // staggered bounce.
                subButton2 = newSubButton();
                subButton3 = newSubButton();
                var subButtons = ImmutableArray.Create(backing.subscribeButton, subButton2, subButton3);

                this.subscriptionActive = subscriptionActive;

                this.tracker = tracker;
                // Starting state: closed, active, collapsed, locked, and on the pitch step rather
                // than the subscribe step.
                displayState = RxRef.a(DisplayState.Closed);
                isActive = RxRef.a(true);
                expanded = RxRef.a(false);
                timerPassed = RxRef.a(false);
                parentalGatePassed = RxRef.a(false);
                isSubscribeStep = RxRef.a(false);

                backing.authorizeButton.onClick.subscribe(_authorizeClicked.push).track(tracker);
                // This button is visible only after the gate is passed and without a subscription,
                // so this step follows authorization.
                backing.openSubscriptionsButton.onClick.subscribe(_ => {
                    isSubscribeStep.value = true;
                    analytics.report(new AE_Generic(AE_Generic.Kind.SubscriptionAuthorizeClicked));
                }).track(tracker);

                backing.subscribeOpenButton.onClick.subscribe(_ => expanded.value = true).track(tracker);
                // A swipe on the listener opens the window just like the open button.
                backing.swipeListener.onSwipe += () => expanded.value = true;

                // Closing is ignored until the countdown ends, the parental gate is passed or a
                // subscription is active.
                void tryClose() {
                    if (timerPassed.value || parentalGatePassed.value || subscriptionActive.value) {
                        expanded.value = false;
                    }
                }

                backing.closeClick.onClick.subscribe(_ => tryClose()).track(tracker);

                // The event kind is picked by priority: subscribed first, then authorized,
                // otherwise unauthorized.
                expanded.subscribe(exp => {
                    if (exp) {
                        analytics.report(
                            new AE_Generic(
                                subscriptionActive.value ? AE_Generic.Kind.SubscriptionOpenedWhenSubscribed
                                : parentalGatePassed.value ? AE_Generic.Kind.SubscriptionOpenedWhenAuthorized
                                : AE_Generic.Kind.SubscriptionOpenedWhenUnauthorized
                            )
                        );
                    }
                }).track(tracker);

                // Timer
                subscriptionActive.zip(parentalGatePassed)
                    .subscribe(
                        _ => {
                            // On each emission of the subscription and gate pair, a countdown is
                            // started if there is no subscription; its end sets timerPassed.
                            if (!subscriptionActive.value) {
                                ASync.StartCoroutine(countdownCoroutine(
                                    data.countdownTime, () =>
                                                        timerPassed.value = true
                                ));
                            }
                        }
                    ).track(tracker);

                // Animation
                var displayStateFiltered = displayState.zip(subscriptionActive, (original, subActive) => original == DisplayState.TopBarVisible && subActive ? DisplayState.Minimal : original);

                // The pulsing scale on the subscribe button runs only while not subscribed.
                subscriptionActive
                    .subscribe(subscribed => backing.subscribeButtonScaleAnimation.enabled = !subscribed)
                    .track(tracker);

                // Holds the current expand or collapse sequence so the next call can kill it
                // before starting another.
                var tweenOpt = Option<Sequence>.None;
                // Captured at its designed alpha; expand and collapse fade between this and the
                // same color at alpha 0.
                var blockerColor = backing.clickBlocker.color;

                // Hidden until the first expand turns it on.
                backing.clickBlocker.gameObject.SetActive(false);

                // Captured once so every collapse returns the open button to this height after
                // expand lifted it by 1000.
                var startingButtonYPos = backing.subscribeOpenButton.transform.localPosition.y;

                // Icon 0 always shows the current game; the remaining icons are left for
                // cross-promo images.
                backing.icons[0].image.sprite = backing.currentGameIcon.toSprite();

                // Icons
                var iconTweens = backing.icons.Select(icon => {
                    // Each icon slides in from 1000 units to its left. Auto-kill is off and the
                    // tween starts paused, so the sequence can be replayed forward and backward on
                    // every open and close.
                    var currentPosition = icon.transform.localPosition;
                    var outsidePosition = currentPosition.addX(-1000f);
                    var tween = icon.transform.DOLocalMove(currentPosition, 0.3f)
                        .ChangeStartValue(outsidePosition)
                        .SetAutoKill(false).Pause();
                    return F.t(icon, tween);
                }).ToArray();

                // All slides are inserted at time zero, so the icons move in parallel.
                var iconsSequence = DOTween.Sequence().Pause();
                foreach (var iconTween in iconTweens) {
                    iconsSequence.Insert(0, iconTween._2);
                }

                // Idle pulse to 1.1 times scale, looping back and forth forever, with a random 1
                // to 2 second duration per icon so the icons drift out of step.
                var iconScaleTweens = backing.icons.Select(icon =>
                    FunTweener.tweenScaleMultiply(icon.transform, 1.1f, Eases.sineIn, Random.Range(1f, 2f))
                        .managed(TweenManager.Loop.foreverYoYo)
                        .play(Random.value * 1f)
                ).ToArray();

                // Becomes true when a non-Closed state starts and false when the Closed move
                // completes; it gates the key animation.
                var enabledForAnimations = RxRef.a(false);
                // Held in a reactive ref so the expanded and subscription watcher below can pause
                // or resume the Minimal bob.
                var runningStartScreenWindowAnimationTween = RxRef.a(Option<TweenManager>.None);

                // Creates and starts the looping relative bob of the banner using the inspector
                // curve.
                TweenManager getStartScreenWindowAnimationTween() =>
                    FunTweener.tweenAnchoredPositionRelative(
                            backing.expandableBanner,
                            new Vector2(0f, backing.startScreenWindowAnimationYPositionDelta),
                            new FunEase(backing.subscriptionWindowAnimCurve.Evaluate),
                            backing.startScreenWindowAnimationDuration
                        )
                        .managed(TweenManager.Loop.forever(TweenManager.Loop.Mode.Normal))
                        .play(true);

                // Transitions between state
                var runningTransitionToNewStateTween = Option<Tweener>.None;

                // The filtered state turns TopBarVisible into Minimal while subscribed. For
                // example, a request for TopBarVisible while subscribed moves the banner to
                // minimalYPos. Each state first kills the previous transition and stops any bob,
                // then tweens the banner's local Y, ignoring Unity's time scale because
                // SetUpdate(true) marks the tween as independent.
                displayStateFiltered
                    .subscribe(state => {
                        // Changes that arrive while expanded are not animated. A later collapse
                        // reads the current filtered state to pick its target.
                        if (expanded.value) {
                            return;
                        }

                        foreach (var tween in runningTransitionToNewStateTween) {
                            tween.Kill();
                        }

                        runningTransitionToNewStateTween = Option<Tweener>.None;

                        foreach (var tweenManager in runningStartScreenWindowAnimationTween.value) {
                            tweenManager.stop();
                        }

                        runningStartScreenWindowAnimationTween.value = Option<TweenManager>.None;

                        // Entering any visible state turns animations back on and restarts the
                        // icon pulses.
                        if (state != DisplayState.Closed) {
                            enabledForAnimations.value = true;

                            foreach (var tweenManager in iconScaleTweens) {
                                tweenManager.resume();
                            }
                        }

                        var tweener = backing.expandableBanner.DOLocalMoveY(
                                targetYPos(state), backing.screenSwitchAnimationTime
                            )
                            .SetUpdate(true);

                        // Closed shuts off the animations only after the move finishes, Minimal
                        // starts its bob only after arriving, and TopBarVisible only moves.
                        switch (state) {
                            case DisplayState.Closed:
                                tweener.OnComplete(
                                    () => {
                                        enabledForAnimations.value = false;

                                        foreach (var tweenManager in iconScaleTweens) {
                                            tweenManager.stop();
                                        }
                                    }
                                );

                                break;
                            case DisplayState.Minimal:
                                tweener.OnComplete(
                                    () => {
                                        runningStartScreenWindowAnimationTween.value =
                                            getStartScreenWindowAnimationTween().some();
                                    }
                                );

                                break;
                            case DisplayState.TopBarVisible:
                                break;
                        }

                        runningTransitionToNewStateTween = tweener.some();
                    })
                    .track(tracker);

                // The bob is stopped while the window is expanded or a subscription is active, and
                // resumed otherwise. It also reacts when a new bob manager is stored.
                runningStartScreenWindowAnimationTween
                    .zip(
                        expanded, subscriptionActive,
                        (tweenManagerOpt, currentlyExpanded, subActive) => F.t(tweenManagerOpt, currentlyExpanded || subActive)
                    )
                    .subscribe(t => {
                        var (tweenManagerOpt, stop) = t;
                        foreach (var tweenManager in tweenManagerOpt) {
                            if (stop) {
                                tweenManager.stop();
                            }
                            else {
                                tweenManager.resume();
                            }
                        }
                    })
                    .track(tracker);


                // Runs on every change of expanded. It kills the previous sequence, so a reversal
                // mid-animation starts from wherever the banner currently is.
                void expand(bool expanding) {
                    isAnimating = true;

                    (expanding ? backing.rollDown : backing.rollUp).playIfSet();

                    foreach (var runningTween in tweenOpt) {
                        runningTween.Kill();
                    }

                    // The blocker is turned on before its fade so it already catches clicks while
                    // fading in. It is turned off only in the final callback of a collapse.
                    if (expanding) {
                        backing.clickBlocker.gameObject.SetActive(true);
                    }

                    // Sets the fade's starting color: transparent when opening, full color when
                    // closing.
                    backing.clickBlocker.color =
                        expanding ? blockerColor
                            .withAlpha(0) : blockerColor;

                    // The subscribe buttons disappear at once on collapse rather than animating
                    // away.
                    if (!expanding) {
                        backing.subButtonParent.gameObject.SetActive(false);
                    }

                    var tween = DOTween.Sequence();

                    // On collapse, the banner returns to the collapsed position of the current
                    // filtered state.
                    var bannerTween = backing.expandableBanner
                        .DOAnchorPosY(expanding ? backing.expandedYPos : targetYPos(displayStateFiltered.value),
                            backing.animationTime).Pause();

                    var buttonTween = backing.subscribeOpenButton.transform
                        .DOLocalMoveY(expanding ? startingButtonYPos + 1000f : startingButtonYPos,
                            backing.animationTime);

                    tween.Insert(0, bannerTween);
                    tween.Insert(0, buttonTween);

                    // Opening order: icons are enabled as the banner starts, the button parent
                    // appears when the move ends, icon slides begin after the offset, and the
                    // buttons scale in after the authorize delay. With animationTime 0.6 and an
                    // offset of 0.2, the icons start sliding at 0.8 s.
                    if (expanding) {
                        bannerTween.OnStart(() => toggleIcons(true));

                        tween.AppendCallback(() => { backing.subButtonParent.gameObject.SetActive(true); });

                        tween.InsertCallback(
                            tween.Duration(true) + backing.iconsAnimationTimeOffset,
                            () => { iconsSequence.PlayForward(); }
                        );

                        tween.AppendInterval(backing.authorizeButtonDelay)
                            .Append(subButtonTween());

                        // Rewound so every icon sits off to the left before the slide plays
                        // forward.
                        iconsSequence.Rewind(true);
                    }
                    else {
                        // On collapse, the icons slide back out alongside the banner and are
                        // deactivated when the banner move completes.
                        bannerTween.OnComplete(() => toggleIcons(false));
                        iconsSequence.PlayBackwards();
                    }

                    // The blocker fade spans the same time as the banner move from the start of
                    // the sequence.
                    tween.Insert(0,
                        backing.clickBlocker.DOColor(
                            expanding ? blockerColor : blockerColor.withAlpha(0),
                            backing.animationTime
                        )
                    );

                    // Runs at the very end of the sequence. A collapse also clears the subscribe
                    // step, so the next open starts on the pitch panel.
                    tween.AppendCallback(
                        () => {
                            if (!expanding) {
                                backing.clickBlocker.gameObject.SetActive(false);
                                isSubscribeStep.value = false;
                            }

                            isAnimating = false;
                        }
                    );
                    tweenOpt = tween.some();
                }

                expanded.subscribe(expand).track(tracker);

                // Uses the raw display state, so the text shows in TopBarVisible even when the
                // banner itself is filtered to Minimal.
                expanded
                    .zip(displayState, (_expanded, _displayState) =>
                        _displayState == DisplayState.TopBarVisible && !_expanded
                            ? backing.textPositionVisible
                            : backing.textPositionHidden
                    )
                    .subscribe(newPos => backing.moreGamesText.DOLocalMoveY(newPos, backing.screenSwitchAnimationTime))
                    .track(tracker);

                // Which key behaviour to use is decided once, from accelerometer support.
                System.Action enableKey, disableKey;
                if (SystemInfo.supportsAccelerometer) {
                    System.IDisposable keyAccelerometerCoroutine = null;

                    // Every frame, the key points along the gravity direction. Upright
                    // acceleration of about (0, -1) gives atan2 of -90 plus 90, which is 0
                    // degrees. Tilting toward (1, 0) gives 90, which is clamped to
                    // maxRotationAngle. The key and chain lerp toward that angle, and the move
                    // sound plays when one frame's step exceeds the threshold.
                    enableKey = () => keyAccelerometerCoroutine = ASync.EveryFrame(
                        backing, () => {
                            var inversemovement =
                                (Vector2) Input.acceleration.normalized;
                            var eulerKeyTargetAngle = backing.keyImage.eulerAngles;
                            var eulerKeyChainTargetAngle = backing.keyChainImage.eulerAngles;
                            var angle = 90f + Mathf.Atan2(inversemovement.y, inversemovement.x) * Mathf.Rad2Deg;
                            var angleZ = Mathf.LerpAngle(eulerKeyTargetAngle.z, Mathf.Clamp(angle, backing.minRotationAngle, backing.maxRotationAngle), Time.deltaTime * backing.keyMovementTimeScaleMultiplier);
                            if (Mathf.Abs(angleZ - eulerKeyTargetAngle.z) > backing.keyAngleMoveThresholdForSound) {
                                backing.keyMove.play();
                            }
                            eulerKeyTargetAngle.z = angleZ;
                            eulerKeyChainTargetAngle.z = angleZ;
                            backing.keyImage.eulerAngles = eulerKeyTargetAngle;
                            backing.keyChainImage.eulerAngles = eulerKeyChainTargetAngle;
                            return true;
                        }
                    );

                    // Ends the per-frame updates and snaps both images back to no rotation.
                    disableKey = () => {
                        keyAccelerometerCoroutine?.Dispose();
                        backing.keyImage.localRotation = Quaternion.identity;
                        backing.keyChainImage.localRotation = Quaternion.identity;
                    };
                }
                else {
                    // Fallback: a reusable paused sequence turns the key to -35 degrees over
                    // keyAnimDuration along the curve. Playing it triggers the sound, and
                    // disabling rewinds it to the start.
                    var keySequence = DOTween.Sequence().SetAutoKill(false).Pause();
                    keySequence.Insert(0f,
                        backing.keyImage.DOLocalRotate(new Vector3(0, 0, -35), backing.keyAnimDuration)
                            .SetEase(backing.keyAnimCurve));
                    keySequence.OnPlay(() => this.backing.keyMove.playIfSet());

                    enableKey = () => keySequence.Play();
                    disableKey = () => keySequence.Rewind();
                }

                // The key animates only while the banner is active and animations are enabled by a
                // visible state.
                isActive
                    .zip(enabledForAnimations, (active, enabled) => active && enabled)
                    .subscribe(enableKeyAnimation => {
                        if (enableKeyAnimation) {
                            enableKey();
                            return;
                        }

                        disableKey();
                    })
                    .track(tracker);

                // Picks the one visible panel. Entering the button panel resets each button to
                // zero scale and bounces it in, with delays of 0, 0.2 and 0.4 s.
                isSubscribeStep.zip(contactingServer).subscribe(
                        t => {
                            var current = t._1;
                            var sub = t._2;
                            backing.statePitch.SetActive(!current && !sub);
                            backing.stateContactingServer.SetActive(sub);

                            var choice = current && !sub;

                            //show sub button animation
                            backing.stateSubscribeButtons.SetActive(choice);

                            if (choice) {
                                var time = 0;

                                foreach (var subBtn in subButtons) {
                                    subBtn.transform.localScale = Vector3.zero;

                                    FunTweener
                                        .tweenScaleRelative(
                                            subBtn.transform, Vector3.one, Eases.bounceOut, 0.5f
                                        )
                                        .managed(TweenTime.OnUpdate, time * 0.2f)
                                        .play(true);

                                    time++;
                                }
                            }
                        }
                    )
                    .track(tracker);

                // Non-ad cross-promo apps are paired in order with icons from index 1 onward, and
                // each icon URL is joined to the shared base URL. Only a successful download
                // replaces the sprite and sets the color to white; a failure leaves the icon
                // unchanged.
                xpromo.forEach(config => {
                    var baseUrl = config.shared.baseUrl;
                    foreach (var (settings, binding) in
                        config.apps.Where(app => !app.gridButtonSettings.isAd).zip(backing.icons.Skip(1))
                    ) {
                        var url = baseUrl / (string) settings.gridButtonSettings.iconUrl;
                        ImageDownloader.instance.loadImage(url, false).future.onComplete(either => {
                            foreach (var texture in either.rightValue) {
                                var image = binding.image;
                                image.sprite = texture.value.toSprite();
                                image.color = Color.white;
                            }
                        });
                    }
                });

                // Swaps the subscribe caption between its normal and subscribed versions.
                subscriptionActive.subscribe(
                    subscribed => {
                        backing.subscribeTextNormalGO.SetActive(!subscribed);
                        backing.subscribeTextSubbedGO.SetActive(subscribed);
                    }
                ).track(tracker);

                // Any emission from contactingServer clears the subscribe step, whatever the value
                // is.
                contactingServer
                    .subscribe(contacting => isSubscribeStep.value = false)
                    .track(tracker);

                // Shows the authorize button before the gate, the open-subscriptions button after
                // it, and neither when subscribed. The timer shows only while still locked, and
                // the close image replaces it once closing is allowed.
                subscriptionActive.zip(parentalGatePassed, timerPassed)
                    .subscribe(t => {
                        var subActive = t._1;
                        var gatePassed = t._2;
                        var showTimer = !t._3 && !subActive && !gatePassed;
                        backing.openSubscriptionsButton.gameObject.SetActive(!subActive && gatePassed);
                        backing.authorizeButton.gameObject.SetActive(!subActive && !gatePassed);
                        backing.timerText.gameObject.SetActive(showTimer);
                        backing.closeImage.gameObject.SetActive(!showTimer);
                    })
                    .track(tracker);

                // Replays the button scale-in on changes to expanded or the subscribe step, but
                // only while unsubscribed and in the subscribe step.
                expanded
                    .zip(subscriptionActive.zip(isSubscribeStep, (active, subscribeStep) => !active && subscribeStep))
                    .subscribe(t => {
                        if (t._2) {
                            subButtonTween().Play();
                        }
                    })
                    .track(tracker);

                subscriptionActive
                    .zip(
                        contactingServer, parentalGatePassed, expanded,
                        (subscriptionActiveVal, contactingServerVal, parentalGatePassedVal, expandedVal) =>
                            (!subscriptionActiveVal & parentalGatePassedVal && !contactingServerVal) & expandedVal
                    )
                    .subscribe(condition3 => backing.closeClick.gameObject.SetActive(condition3))
                    .track(tracker);

                // Keeps the key visible only on a visible, collapsed banner without an active
                // subscription.
                displayState
                    .zip(
                        subscriptionActive, expanded,
                        (state, active, _expanded) => state != DisplayState.Closed && !active && !_expanded
                    )
                    .subscribe(combined => backing.key.gameObject.SetActive(combined))
                    .track(tracker);
            }
        }

        /// <summary>
        /// Stored as a byte. targetYPos maps each value to its banner height.
        /// </summary>
        public enum DisplayState : byte {
            Closed,
            Minimal,
            TopBarVisible
        }
    }
}
