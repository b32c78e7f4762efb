/*
 * Event for an opened local notification; only the name is set here, and the id, time and optional
 * user data go straight to the shared base.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.LocalNotifications;

namespace Assets.Code.Init {
  public class AE_LocalNotificationOpened : AE_LocalNotificationBase {
    public override string eventName { get { return "local_notification_opened"; } }

    public AE_LocalNotificationOpened(
      LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null
    ) : base(id, at, userData) {}
  }
}
