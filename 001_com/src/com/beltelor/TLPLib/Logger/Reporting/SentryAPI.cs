/*
 * Builds Sentry event JSON from a reported error and then logs it or sends it. message merges tags
 * and extras from three sources: static dictionaries, the ExtraData callbacks run for each event,
 * and the entry's own pairs. It then adds the level, release, user and a fresh event id.
 * createLogOnError and createSendOnError wrap this into ErrorReporter.OnError handlers. The first
 * writes the JSON to the console, and the second posts it with an authentication header built from
 * the keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.beltelor.TLPLib.Logger.Reporting {
  /// <summary>Builds Sentry events out of reported errors.</summary>
  public static class SentryAPI {
    public struct ApiKeys {
      public readonly string publicKey, secretKey;
      public override string ToString() => $"{nameof(ApiKeys)}({publicKey})";
    }

    /// <summary>Where a project's events go and the keys to send them with.</summary>
    public struct DSN {
      public readonly Url reportingUrl;
      public readonly ApiKeys keys;
      public override string ToString() => $"{nameof(DSN)}({reportingUrl}, {keys})";
    }

    /// <summary>Tags and extras computed each time an error is sent.</summary>
    public class ExtraData {
      public delegate void AddTag(string key, string value);
      public delegate void AddExtra(string key, string value);

      /// <summary>
      /// The callbacks run once per event, so their values are read when an error is sent rather
      /// than when this object is built.
      /// </summary>
      public readonly Act<AddTag> addTags;
      public readonly Act<AddExtra> addExtras;

      public ExtraData(Act<AddTag> addTags, Act<AddExtra> addExtras) {
        this.addTags = addTags;
        this.addExtras = addExtras;
      }
    }

    /// <summary>The user an event is about: an id, an IP address or both, and optional details.</summary>
    public class UserInterface {
      public struct Id {
        public readonly string id;
        public Id(string id) { this.id = id; }
        public override string ToString() => id;
      }

      public struct IpAddress {
        public readonly string address;
        public override string ToString() => address;
      }

      public readonly These<Id, IpAddress> data;
      public readonly Option<string> optUsername, optEmail;
      public readonly Dictionary<string, string> other;

      public UserInterface(
        These<Id, IpAddress> data, Option<string> optUsername, Option<string> optEmail,
        Dictionary<string, string> other
      ) {
        this.data = data;
        this.optUsername = optUsername;
        this.optEmail = optEmail;
        this.other = other;
      }

      /// <summary>
      /// foreach runs once for each side or option that holds a value, so absent fields are left
      /// out of the JSON. Entries from other are written last and overwrite a same-named field such
      /// as id. other must not be null.
      /// </summary>
      public JObject toJson() {
        var o = new JObject();
        foreach (var id in data.thisValue) o["id"] = id.id;
        foreach (var ip in data.thatValue) o["ip_address"] = ip.address;
        foreach (var u in optUsername) o["username"] = u;
        foreach (var e in optEmail) o["email"] = e;
        foreach (var kv in other) o[kv.Key] = kv.Value;
        return o;
      }
    }

    public class SendOnErrorData {
      public readonly ErrorReporter.AppInfo appInfo;
      public readonly ExtraData extraData;
      public readonly Option<UserInterface> userOpt;
      public readonly ImmutableDictionary<string, string> staticTags, staticExtras;

      public SendOnErrorData(
        ErrorReporter.AppInfo appInfo, ExtraData extraData, Option<UserInterface> userOpt,
        ImmutableDictionary<string, string> staticTags, ImmutableDictionary<string, string> staticExtras
      ) {
        this.appInfo = appInfo;
        this.extraData = extraData;
        this.userOpt = userOpt;
        this.staticTags = staticTags;
        this.staticExtras = staticExtras;
      }
    }

    /// <summary>
    /// Null names become empty strings. The four keys all differ, so Add, which throws on a
    /// duplicate key, succeeds.
    /// </summary>
    public static ImmutableDictionary<string, string> staticTags(ErrorReporter.AppInfo appInfo) =>
      ImmutableDictionary<string, string>.Empty
        .Add("App:BundleIdentifier", appInfo.bundleIdentifier ?? "")
        .Add("App:ProductName", appInfo.productName ?? "")
        .Add("App:BundleVersion", appInfo.bundleVersion.asString)
        .Add("OS:Platform", Application.platform.ToString());

    /// <summary>
    /// Computed once, when the class is first initialised, unlike staticTags, which reads its
    /// AppInfo on each call.
    /// </summary>
    public static readonly ImmutableDictionary<string, string> staticExtras =
      ImmutableDictionary<string, string>.Empty
        .Add("App:UnityVersion", Application.unityVersion ?? "")
        .Add("Device:Model", SystemInfo.deviceModel ?? "");

    /// <summary>
    /// TRACE falls to the default case and is sent as debug, like DEBUG.
    /// </summary>
    static string levelName(Log.Level level) {
      switch (level) {
        case Log.Level.ERROR: return "error";
        case Log.Level.WARN: return "warning";
        case Log.Level.INFO: return "info";
        default: return "debug";
      }
    }

    /// <summary>The Sentry event for an error, as JSON.</summary>
    public static string message(SendOnErrorData sendData, ErrorReporter.ErrorData data) {
      var tags = new JObject();
      // Later writes replace earlier ones with the same key. A static OS:Platform tag is
      // overwritten by one from the callback, which is in turn overwritten by one in the entry.
      foreach (var kv in sendData.staticTags) tags[kv.Key] = kv.Value;
      sendData.extraData.addTags((k, v) => tags[k] = v);
      // IsDefault guards an entry made with default(LogEntry), whose arrays the constructor never
      // set to Empty.
      if (!data.entry.tags.IsDefault) foreach (var t in data.entry.tags) tags[t._1] = t._2;

      var extras = new JObject();
      foreach (var kv in sendData.staticExtras) extras[kv.Key] = kv.Value;
      sendData.extraData.addExtras((k, v) => extras[k] = v);
      if (!data.entry.extras.IsDefault) foreach (var t in data.entry.extras) extras[t._1] = t._2;
      foreach (var bt in data.backtrace) extras["backtrace"] = bt;

      // event_id is a GUID in N format: 32 hex digits without hyphens. The timestamp is UTC with
      // no zone suffix.
      var json = new JObject {
        ["event_id"] = Guid.NewGuid().ToString("N"),
        ["timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
        ["message"] = data.entry.message,
        ["level"] = levelName(data.level),
        ["platform"] = "csharp",
        ["release"] = sendData.appInfo.bundleVersion.asString,
        ["tags"] = tags,
        ["extra"] = extras
      };
      foreach (var user in sendData.userOpt) json["user"] = user.toJson();
      return json.ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>Only logs the events it would send (where sending is not possible).</summary>
    public static ErrorReporter.OnError createLogOnError(SendOnErrorData sendData, DSN dsn) =>
      data => UnityEngine.Debug.Log($"Sentry event for {dsn.reportingUrl}: {message(sendData, data)}");
  }

  /// <summary>Sends Sentry events over HTTP.</summary>
  public static class SentryRESTAPI {
    public const string CLIENT = "tlplib-sentry/1.0";

    /// <summary>
    /// sentry_timestamp counts whole seconds since the Unix epoch, truncated by the cast; a time
    /// 100.7 seconds after the epoch gives 100.
    /// </summary>
    public static string authHeader(SentryAPI.ApiKeys keys, DateTime now) =>
      $"Sentry sentry_version=7, sentry_client={CLIENT}, " +
      $"sentry_timestamp={(long) (now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds}, " +
      $"sentry_key={keys.publicKey}, sentry_secret={keys.secretKey}";

    /// <param name="onlySendUniqueErrors">An error whose message was already sent is not sent again.</param>
    public static ErrorReporter.OnError createSendOnError(
      SentryAPI.SendOnErrorData sendData, Url reportingUrl, SentryAPI.ApiKeys keys, bool onlySendUniqueErrors
    ) {
      // Each handler created here captures its own set, so it tracks its own sent messages for as
      // long as it lives.
      var sent = new HashSet<string>();
      return data => {
        // HashSet.Add returns false for a message already present, and that ends the call. The
        // message is recorded before the request is made.
        if (onlySendUniqueErrors && !sent.Add(data.entry.message)) return;
        var body = System.Text.Encoding.UTF8.GetBytes(SentryAPI.message(sendData, data));
        var headers = new Dictionary<string, string> {
          {"Content-Type", "application/json"},
          {"X-Sentry-Auth", authHeader(keys, DateTime.UtcNow)}
        };
        // Constructing the WWW with a body starts a POST with these headers. The object is not
        // kept, so the response is never checked.
        new WWW(reportingUrl.url, body, headers);
      };
    }
  }
}
