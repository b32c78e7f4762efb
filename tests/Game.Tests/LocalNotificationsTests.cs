using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Init.LocalNotification;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.TLPLib.Logger;
using Xunit;

namespace Game.Tests {
  public class LocalNotificationsTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    // What the UTNotifications manager holds to show later: id -> (time, user data). The stand-in
    // has no public view of its list, so it is read as it stands.
    internal static Dictionary<int, (DateTime at, IDictionary<string, string> userData)> pending() {
      var list = (IEnumerable) typeof(UTNotifications.Manager)
        .GetField("notifications", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UTNotifications.Manager.Instance);
      return list.Cast<object>().ToDictionary(
        n => (int) n.GetType().GetField("id").GetValue(n),
        n => ((DateTime) n.GetType().GetField("triggerAt").GetValue(n),
          (IDictionary<string, string>) n.GetType().GetField("userData").GetValue(n)));
    }

    static void assertWithinHourFrom(DateTime from, DateTime at) {
      Assert.InRange(at, from.AddSeconds(-2), from.AddHours(1).AddSeconds(2));
    }

    [Fact]
    public void remindersAreScheduledAtTheirHoursAndCancelled() {
      // As MainControllerFKRs joins them when notifications are on.
      var notifications = LocalNotifications.createInstance();
      notifications.cancelAll();
      var analytics = new Reported();
      var texts = new NotificationTexts("title", "text");
      var day = DateTime.Now.Date.AddDays(2);
      // A daily reward before 18:00 is reminded of that day at 18; a world unlocked after 9:00, a week later at 9.
      LocalNotificationScheduler.scheduleDailyRewardNotification(notifications, day.AddHours(17), texts, Log.@default, analytics);
      LocalNotificationScheduler.scheduleUnlockWorldNotification(notifications, day.AddHours(10), texts, Log.@default, analytics);

      var scheduled = pending();
      Assert.Equal(new[] { 2, 3 }, scheduled.Keys.OrderBy(id => id));
      assertWithinHourFrom(day.AddHours(18), scheduled[2].at);
      assertWithinHourFrom(day.AddDays(7).AddHours(9), scheduled[3].at);
      Assert.True(LocalNotificationScheduler.checkUserDataIsLocalNotification(scheduled[2].userData));
      Assert.Equal("world_unlock", scheduled[3].userData["intent"]);
      Assert.Equal(2, analytics.events.Count);

      // A daily reward at or after 18:00 is reminded of the next day.
      LocalNotificationScheduler.scheduleDailyRewardNotification(notifications, day.AddHours(18), texts, Log.@default, analytics);
      assertWithinHourFrom(day.AddDays(1).AddHours(18), pending()[2].at);

      notifications.cancelNotification(LocalNotificationScheduler.DAILY_REWARD);
      Assert.Equal(new[] { 3 }, pending().Keys);
      notifications.cancelAll();
      Assert.Empty(pending());
    }
  }
}
