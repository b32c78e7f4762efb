/*
 * Schedules three kinds of local notification (daily reward, world unlock, car unlock ready), each
 * tagged with user data that marks its source and intent. Each public schedule method builds that
 * user data, picks a target time and passes it to scheduleNotificationWithDebug. For daily reward
 * and world unlock, the target time is first moved to a fixed hour of day by
 * localNotificationRangeStart. scheduleNotificationWithDebug adds a random offset of up to an
 * hour, unless a player-pref override duration is set, in which case it uses now plus that
 * duration. scheduleNotification turns the time into a delay from now, logs it, schedules it and
 * reports it to analytics.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.ObroVia.Utils;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Init.LocalNotification {
  public static class LocalNotificationScheduler {
    /// <summary>
    /// Days added to the world unlock date when the unlock time falls at or after
    /// START_HOUR_WORLD_UNLOCK.
    /// </summary>
    private const int WORLDS_UNLOCKED_EVERY_N_DAYS = 7;
    /// <summary>
    /// Hour of day at which the notification window starts; the random offset can push the time up
    /// to an hour past it.
    /// </summary>
    private const int START_HOUR_WORLD_UNLOCK = 9;
    private const int START_HOUR_DAILY_REWARD = 18;

    /// <summary>
    /// User data written by prepUserData; only the source pair is read back, by
    /// checkUserDataIsLocalNotification.
    /// </summary>
    private const string UD_SOURCE_KEY = "source";
    private const string UD_SOURCE_VALUE = "local_notification";
    private const string UD_INTENT_KEY = "intent";
    private const string UD_INTENT_VALUE_DAILYREWARDS = "daily_rewards";
    private const string UD_INTENT_VALUE_WORLDUNLOCK = "world_unlock";
    private const string UD_INTENT_VALUE_CARUNLOCKREADY = "car_unlock_ready";

    /// <summary>
    /// Ids passed to the notification system and to analytics, one per notification kind.
    /// </summary>
    public static readonly LocalNotificationId DAILY_REWARD = new LocalNotificationId(2);
    public static readonly LocalNotificationId WORLD_UNLOCK = new LocalNotificationId(3);
    public static readonly LocalNotificationId CAR_UNLOCK = new LocalNotificationId(4);

    /// <summary>
    /// Each override is created lazily as a player pref that defaults to None; None keeps the
    /// normal schedule.
    /// </summary>
    private static readonly LazyVal<PrefVal<Option<Duration>>> devLocalNotificationScheduleIntervalDailyRewards =
      lazy(() => localNotificationDuration("MainControllerFKRs_devLocalNotificationScheduleMinuteIntervalDailyRewards"));
    private static readonly LazyVal<PrefVal<Option<Duration>>> devLocalNotificationScheduleIntervalWorldUnlock =
      lazy(() => localNotificationDuration("MainControllerFKRs_devLocalNotificationScheduleMinuteIntervalWorldUnlock"));
    private static readonly LazyVal<PrefVal<Option<Duration>>> devLocalNotificationScheduleIntervalCarUnlockReady =
      lazy(() => localNotificationDuration("MainControllerFKRs_devLocalNotificationScheduleIntervalCarUnlockReady"));

    /// <summary>
    /// True only when the source key is present with the local notification value; the intent is
    /// not checked.
    /// </summary>
    public static bool checkUserDataIsLocalNotification(IDictionary<string, string> userData) =>
      userData.get(UD_SOURCE_KEY).exists(UD_SOURCE_VALUE);

    private static readonly IPrefValueRW<Option<Duration>> rw = 
      PrefValRW.opt(Duration.serializedRW, PrefVal.OnDeserializeFailure.DoNothing);
    /// <summary>
    /// Every time the debug console opens, it registers controls to set the daily reward and world
    /// unlock overrides, with presets of 5 to 20 seconds.
    /// </summary>
    static LocalNotificationScheduler() {
      DConsole.instance.onShow += dc => {
        var dDR = dc.registrarFor("Daily Rewards Notifications");
        dDR.registerNumericOpt("Interval override", devLocalNotificationScheduleIntervalDailyRewards.strict,
          Duration.fromSeconds(-1), Duration.numeric,
          ImmutableList.Create(5.seconds(), 10.seconds(), 15.seconds(), 20.seconds()));

        var dWU = dc.registrarFor("World Unlock Notifications");
        dWU.registerNumericOpt("Interval override", devLocalNotificationScheduleIntervalWorldUnlock.strict,
          Duration.fromSeconds(-1), Duration.numeric,
          ImmutableList.Create(5.seconds(), 10.seconds(), 15.seconds(), 20.seconds()));
      };
    }

    /// <summary>
    /// The key names the stored pref; the value starts as None until it is set.
    /// </summary>
    private static PrefVal<Option<Duration>> localNotificationDuration(string key) => 
      PrefVal.player.create(key, Option<Duration>.None, rw);

    /// <summary>
    /// Keeps the reward date but moves the time to startHour, skipping ahead daysToSkip days if
    /// that hour has already been reached. Example: with a time of 20:30, startHour 18 and
    /// daysToSkip 1, the result is 18:00 the next day; with 10:00 it is 18:00 the same day.
    /// </summary>
    public static DateTime localNotificationRangeStart(
      DateTime rewardAvailableAt, int startHour,  int daysToSkip
    ) {
      var date = rewardAvailableAt.Date;
      if (rewardAvailableAt.Hour >= startHour) date = date.AddDays(daysToSkip);
      return date.AddHours(startHour);
    }

    public static void scheduleUnlockWorldNotification(
      ILocalNotifications notifications, DateTime nextRewardAvailableAt, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) {
      var userData = prepUserData(UD_INTENT_VALUE_WORLDUNLOCK);
      scheduleNotificationWithDebug(
        devLocalNotificationScheduleIntervalWorldUnlock.strict,
        localNotificationRangeStart(nextRewardAvailableAt, START_HOUR_WORLD_UNLOCK, WORLDS_UNLOCKED_EVERY_N_DAYS),
        notifications, texts, log, analytics, userData, WORLD_UNLOCK
      );
    }

    public static void scheduleDailyRewardNotification(
      ILocalNotifications notifications, DateTime nextRewardAvailableAt, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) {
      var userData = prepUserData(UD_INTENT_VALUE_DAILYREWARDS);
      scheduleNotificationWithDebug(
        devLocalNotificationScheduleIntervalDailyRewards.strict,
        localNotificationRangeStart(nextRewardAvailableAt, START_HOUR_DAILY_REWARD, 1),
        notifications, texts, log, analytics, userData, DAILY_REWARD
      );
    }

    public static void scheduleCarUnlockReadyNotification(
      ILocalNotifications notifications, DateTime nextRewardAvailableAt, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) {
      var userData = prepUserData(UD_INTENT_VALUE_CARUNLOCKREADY);
      scheduleNotificationWithDebug(
        devLocalNotificationScheduleIntervalCarUnlockReady.strict,
        nextRewardAvailableAt, notifications, texts, log, analytics, userData, CAR_UNLOCK
      );
    }

    private static void scheduleNotificationWithDebug(
      PrefVal<Option<Duration>> debugPrefValue, DateTime scheduleRewardNotification, ILocalNotifications notifications,
      NotificationTexts texts, ILog log, LORVARELAnalytics analytics, IDictionary<string, string> userData, LocalNotificationId id
    ) {
      // With no override, the time is the given time plus 0 to 3600 random seconds. With an
      // override, the given time is ignored and the notification fires that many seconds after
      // DateTime.Now.
      var scheduleAt1 = debugPrefValue.value.fold(
        // Schedule randomly between between notification time and next hour
        () => scheduleRewardNotification.AddSeconds(UnityEngine.Random.Range(0f, 1.hour().seconds)),
        // Debug: Schedule exactly the number of seconds in the future
        duration => DateTime.Now.AddSeconds(duration.seconds)
      );
      scheduleNotification(notifications, scheduleAt1, texts, log, analytics, userData, id);
    }
    
    public static void scheduleNotification(
      ILocalNotifications notifications, DateTime scheduleAt, NotificationTexts texts, ILog log, LORVARELAnalytics analytics,
      IDictionary<string, string> userData, LocalNotificationId id
    ) {
      // The delay is measured from local DateTime.Now, so scheduleAt must be in local time as
      // well.
      var duration = new Duration(scheduleAt - DateTime.Now);
      if (log.isDebug()) log.debug(
        $"Scheduling local notification ({id}), {texts} at " +
        $"{scheduleAt} ({duration} from now), {nameof(userData)}={userData.asDebugString()}"
      );

      // The notification system receives a delay rather than an absolute time, with the id wrapped
      // as Some.
      notifications.schedule(duration, new NotificationBasicParams(texts.title, texts.text, id.some(), userData));

      // Analytics gets the absolute time and the same user data that went into the notification.
      analytics.report(new AE_LocalNotificationScheduled(id, scheduleAt, userData));
    }

    /// <summary>
    /// Builds a fresh two-entry dictionary on each call, so callers never share one.
    /// </summary>
    private static Dictionary<string, string> prepUserData(string intent) => dict(
      t(UD_SOURCE_KEY, UD_SOURCE_VALUE),
      t(UD_INTENT_KEY, intent)
    );
  }
}
