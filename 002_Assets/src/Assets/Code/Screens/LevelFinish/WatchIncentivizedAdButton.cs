/*
 * Drives a rewarded-ad button gated by a cooldown whose end time is kept in a player pref. Init
 * wraps the component: it builds the cooldown and hooks the component's enable event to start a
 * one-second timer. The timer updates the countdown text and swaps the active and inactive
 * objects. Init also exposes clicks filtered to when the cooldown has ended and owns a looping
 * shake tween. Dispose releases the shake tween and the enable hook through one tracker.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
    using com.beltelor.TLPLib.Reactive;
    public class WatchIncentivizedAdButton : MonoBehaviour, IMB_OnEnable {
        [SerializeField, NotNull] private GameObject active;
        [SerializeField, NotNull] private GameObject inactive;
        [SerializeField, NotNull] private Text countDown;

        /// <summary>
        /// Raised from OnEnable. Init adds enableTimer here and removes it when disposed.
        /// </summary>
        private event Action onEnable;
        
        public void OnEnable() => onEnable?.Invoke();

        private void setButtonActivated(bool isActivated) {
            active.SetActive(isActivated);
            inactive.SetActive(!isActivated);
        }
        
        public class Init : IDisposable {
            private readonly WatchIncentivizedAdButton backing;
            private readonly TweenManager shakeAnimation;
            private readonly CooldownPref cooldown;
            private readonly IDisposableTracker tracker = new DisposableTracker();
            
            public readonly IObservable<Unit> uiClick;

            public bool adCooldownFinished => cooldown.cooldownFinished;

            public void resetCooldownTimer() {
                cooldown.resetCooldownTimer();
            }

            public Init(WatchIncentivizedAdButton backing, string prefKey, Duration cooldownDuration) {
                this.backing = backing;
                cooldown = new CooldownPref(prefKey, cooldownDuration);
                backing.onEnable += enableTimer;
                // Clicks made during the cooldown are dropped, so subscribers see only clicks
                // after the stored finish time.
                uiClick = backing.gameObject.uiClick().filter(_ => adCooldownFinished);
                shakeAnimation = UiAnimationsFkr.createShakeAnimation(
                    backing.transform,
                    1.0f,
                    TweenManager.Loop.forever()
                );
                tracker.track(shakeAnimation);
                // Unhooking through the tracker means Dispose stops later OnEnable calls from
                // starting new timers.
                tracker.track(new Subscription(() => backing.onEnable -= enableTimer));
            }

            private void enableTimer() {
                // A timer starts on each OnEnable that happens after Init is built. The callback
                // returns the component's enabled flag on every tick.
                ASync.EveryXSeconds(1, backing, () => {
                    var timeSpan = cooldown.timeToCooldownFinished;
                    // Only the Minutes and Seconds parts are shown: 90 seconds left gives 01:30,
                    // and 1 hour 5 minutes left gives 05:00.
                    backing.countDown.text = $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
                    backing.setButtonActivated(cooldown.cooldownFinished);
                    return backing.enabled;
                });
            }

            public void setActive(bool active) => backing.gameObject.SetActive(active);

            public void animateIn() {
                // Zeroing the scale first keeps the button from appearing at full size before the
                // 0.5-second bounce tween begins.
                backing.transform.localScale = Vector3.zero;
                TweenManagerExts.managed(Tweener.tweenScale(
                    backing.transform,
                    from: Vector3.zero,
                    to: Vector3.one,
                    ease: Eases.bounceOut,
                    duration: 0.5f)
                ).play();
            }

            public void changeShakeState(bool enabled) {
                if (enabled) {
                    shakeAnimation.play();
                } else {
                    shakeAnimation.stop();
                }
            }

            public void Dispose() => tracker.Dispose();
        }

        public class CooldownPref {
            private readonly PrefVal<DateTime> cooldownFinishedAt;
            private readonly Duration cooldown;

            public CooldownPref(string prefName, Duration cooldown) {
                this.cooldown = cooldown;
                // With DateTime.MinValue as the default, a key that was never reset reads as
                // finished.
                cooldownFinishedAt = PrefVal.player.dateTime(prefName, DateTime.MinValue);
            }

            public bool cooldownFinished => cooldownFinishedAt.value <= DateTime.Now;
            public TimeSpan timeToCooldownFinished => cooldownFinishedAt.value - DateTime.Now;

            public void resetCooldownTimer() {
                // With a 5-minute cooldown, the finish time becomes now plus 5 minutes, and
                // cooldownFinished stays false until then.
                cooldownFinishedAt.value = DateTime.Now + cooldown;
            }
        }
    }
}
