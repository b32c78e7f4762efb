/*
 * Defines a local notification identifier, the basic parameters for a notification, and a factory
 * that picks an implementation for the current platform. Identifiers compare only by their
 * integer. The parameters fall back to the default identifier when no id is given. Inside the
 * Unity editor the factory returns a no-op implementation instead of the real one.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Exception = System.Exception;

namespace com.beltelor.ObroVia.LocalNotifications {
  public struct LocalNotificationId : IEquatable<LocalNotificationId> {
    /// <summary>
    /// NotificationBasicParams uses this whenever the caller gives no id, so all such notifications
    /// share id 1.
    /// </summary>
    public static readonly LocalNotificationId DEFAULT = new LocalNotificationId(1);

    public readonly int id;

    public LocalNotificationId(int id) {
      this.id = id;
    }

    public bool Equals(LocalNotificationId other) => this.id == other.id;

    public override bool Equals(object obj) => obj is LocalNotificationId && Equals((LocalNotificationId) obj);

    /// <summary>
    /// The integer itself is the hash, which matches Equals comparing only that field.
    /// </summary>
    public override int GetHashCode() => this.id;

    public static bool operator ==(LocalNotificationId left, LocalNotificationId right) => left.Equals(right);

    public static bool operator !=(LocalNotificationId left, LocalNotificationId right) => !left.Equals(right);

    public override string ToString() => $"{nameof(LocalNotificationId)}({id})";
  }

  public readonly struct NotificationBasicParams {
    public readonly string title;
    public readonly string text;
    public readonly LocalNotificationId id;
    public readonly IDictionary<string, string> userData;
    public readonly Option<string> notificationProfile;

    public NotificationBasicParams(
      string title, string text, Option<LocalNotificationId> id = default,
      IDictionary<string, string> userData = null, Option<string> notificationProfile = default
    ) {
      this.title = title;
      this.text = text;
      // An id the caller leaves out resolves to DEFAULT through getOrElse, so the stored id is
      // always a concrete value.
      this.id = id.getOrElse(LocalNotificationId.DEFAULT);
      // Stays null when the caller passes no user data.
      this.userData = userData;
      this.notificationProfile = notificationProfile;
    }
  }

  public static class LocalNotifications {
    /// <summary>
    /// The editor check happens on each call, so every instance created in the editor is the no-op
    /// version.
    /// </summary>
    public static ILocalNotifications createInstance() =>
      Application.isEditor ? (ILocalNotifications) new LocalNotificationsNoOp()
      : new LocalNotificationsReal();
  }
}
