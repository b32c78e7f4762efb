/*
 * Event for a scheduled local notification; it differs from the opened event only in its name, and
 * passes the id, time and user data (null by default) to the base.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.LocalNotifications;

namespace Assets.Code.Init {
  public class AE_LocalNotificationScheduled : AE_LocalNotificationBase {
    public override string eventName { get { return "local_notification_scheduled"; } }

    public AE_LocalNotificationScheduled(
      LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null
    ) : base(id, at, userData) {}
  }
}
