/*
 * Tracks a persisted cooldown before the next car can be unlocked and a persisted count of
 * unlocks, and keeps a local notification in step with that cooldown. The constructor loads both
 * values from player prefs and subscribes to the availability time. Each emitted time cancels the
 * pending car-unlock notification, then schedules a new one only if the time is in the future,
 * locked cars remain and notifications are enabled. carUnlocked bumps the count and restarts the
 * cooldown. Dispose releases the subscription and the debug console handler through the tracker.
 */
using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.Init.LocalNotification;
using UnityEngine;

namespace Code.Screens.Forwarded {
    public class CarUnlocksController : IDisposable {
        readonly Func<bool> areThereLockedCars;
        readonly ILocalNotifications notifications;
        readonly IRxRef<DateTime> _carAvailableAt;
        readonly IRxRef<int> _unlockedCarTimes;
        public readonly NewCarUnlockingModelCfg config;

        public IRxVal<DateTime> carAvailableAt { get { return _carAvailableAt; } }
        public IRxVal<int> unlockedCarTimes { get { return _unlockedCarTimes; } }
        public int currentPrice { get { return config.carUnlockPrice(remainingUnlockTime); } }
        /// <summary>
        /// Recomputed from the clock on every read, so the price and remaining time can differ
        /// between calls.
        /// </summary>
        public Duration remainingUnlockTime { get { return (_carAvailableAt.value - DateTime.Now).toDuration(); } }
        DateTime nextUnlockTime { get { return DateTime.Now + config.carUnlockCooldown; } }
        readonly DisposableTracker tracker = new DisposableTracker();

        public CarUnlocksController(
            NewCarUnlockingModelCfg config, Func<bool> areThereLockedCars,
            ILocalNotifications notifications, LORVARELAnalytics analytics
        ) {
            this.notifications = notifications;
            this.config = config;
            this.areThereLockedCars = areThereLockedCars;
            // The default restarts a full cooldown from now: with a 30-minute cooldown at 12:00,
            // the first car becomes available at 12:30.
            _carAvailableAt = PrefVal.player.dateTime(
                "car-unlock-cooldown",
                nextUnlockTime
            );

            // Kept as a PrefVal because the debug console command takes that type, while the field
            // only exposes IRxRef.
            var _unlockedCarTimesPref = PrefVal.player.integer("unlocked-car-times", 0);
            _unlockedCarTimes = _unlockedCarTimesPref;

            _carAvailableAt.subscribe(tracker, availableAt => {
                // Cancelling first leaves at most one car-unlock notification pending, and none
                // once the time has passed.
                notifications.cancelNotification(LocalNotificationScheduler.CAR_UNLOCK);
                if (availableAt > DateTime.Now && areThereLockedCars()
                    && Settings.localNotificationsEnabled.value
                ) {
                    LocalNotificationScheduler.scheduleCarUnlockReadyNotification(
                        notifications, availableAt,
                        new NotificationTexts(
                            "Car ready to be unlocked!",
                            "Click here to open the game and unlock your new car!"
                        ), Log.@default, analytics
                    );
                }
            });

            // Held in a local so the same delegate instance can be removed on dispose.
            DConsole.OnShow onShow = dc => onDConsoleShow(dc, _unlockedCarTimesPref);
            DConsole.instance.onShow += onShow;

            tracker.track(new Subscription(() => {
                if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
                DConsole.instance.onShow -= onShow;
            }));
        }

        void resetTimer() {
            _carAvailableAt.value = nextUnlockTime;
        }

        public void setTimerToZero() {
            _carAvailableAt.value = DateTime.Now;
        }

        public void carUnlocked() {
            // The count rises before the cooldown restarts.
            _unlockedCarTimes.value++;
            resetTimer();
        }

        public void checkIfThereAreCarsAvailable() {
            // This only cancels; nothing here reschedules if locked cars appear again.
            if(!areThereLockedCars()) 
                notifications.cancelNotification(LocalNotificationScheduler.CAR_UNLOCK);
        }

        void onDConsoleShow(DConsole dc, PrefVal<int> unlockedCarTimes) {
            var registrar = dc.registrarFor("CarSelectScreen");

            registrar.register("resetCarCooldownTimer", new Action(resetTimer));
            registrar.register("skipCarCooldownTime", new Action(setTimerToZero));
            // Writes the same pref object as the field, so unlockedCarTimes subscribers see the
            // reset.
            registrar.register("unlockedCarTimes = 0", new Fn<int>(()=> unlockedCarTimes.value = 0));
        }

        public void Dispose() {
            tracker.Dispose();
        }
    }
}
