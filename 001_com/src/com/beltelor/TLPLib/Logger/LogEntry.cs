/*
 * LogEntry carries a message, tag and extra key-value pairs, an optional exception, an engine
 * context object and a flag for the error tracker. The extra constructors all funnel into the main
 * one. The main constructor replaces default arrays with empty ones. ToString joins all the parts
 * into the text the logs print.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.Logger {
  /// <summary>One thing to log: a message with tags and extra fields for the error tracker.</summary>
  public struct LogEntry {
    public readonly string message;
    public readonly ImmutableArray<Tpl<string, string>> tags, extras;
    public readonly Option<Exception> maybeException;
    /// <summary>Whether an error tracker should be told about it.</summary>
    public readonly bool reportToErrorTracking;
    public readonly Object context;

    public LogEntry(
      string message,
      ImmutableArray<Tpl<string, string>> tags = default,
      ImmutableArray<Tpl<string, string>> extras = default,
      bool reportToErrorTracking = true,
      Object context = null,
      Option<Exception> maybeException = default
    ) {
      this.message = message;
      // An uninitialised ImmutableArray throws on Length. Defaults become Empty here so ToString
      // can read the arrays.
      this.tags = tags.IsDefault ? ImmutableArray<Tpl<string, string>>.Empty : tags;
      this.extras = extras.IsDefault ? ImmutableArray<Tpl<string, string>>.Empty : extras;
      this.reportToErrorTracking = reportToErrorTracking;
      this.context = context;
      this.maybeException = maybeException;
    }

    /// <summary>An entry with extra fields only (callers name them `logExtraFields`).</summary>
    public LogEntry(
      string message, ImmutableArray<Tpl<string, string>> logExtraFields, bool reportToErrorTracking = true
    ) : this(message, extras: logExtraFields, reportToErrorTracking: reportToErrorTracking) {}

    /// <summary>An entry with extra fields that describe the context it was logged in.</summary>
    public LogEntry(
      string message, ImmutableArray<Tpl<string, string>> context, Object unityContext = null
    ) : this(message, extras: context, context: unityContext) {}

    public static LogEntry simple(string message, bool reportToErrorTracking = true, Object context = null) =>
      new LogEntry(message, reportToErrorTracking: reportToErrorTracking, context: context);

    public static LogEntry extras_(string message, ImmutableArray<Tpl<string, string>> extras) =>
      new LogEntry(message, extras: extras);

    /// <summary>
    /// Appends the exception's Message to the text. "load failed" with an exception whose Message
    /// is "timeout" gives "load failed: timeout".
    /// </summary>
    public static LogEntry fromException(string message, Exception ex, bool reportToErrorTracking = true) =>
      new LogEntry(
        $"{message}: {ex.Message}", reportToErrorTracking: reportToErrorTracking, maybeException: F.some(ex)
      );

    /// <summary>
    /// Rewrites only the message and copies every other field unchanged.
    /// </summary>
    public LogEntry withMessage(Fn<string, string> f) =>
      new LogEntry(f(message), tags, extras, reportToErrorTracking, context, maybeException);

    public static implicit operator LogEntry(string message) => simple(message);

    /// <summary>
    /// For message "m", one tag (a, 1) and no extras or exception, the result is "m", a newline,
    /// then "[tags] a=1". An exception, if there is one, is appended last via its own ToString.
    /// </summary>
    public override string ToString() {
      var s = message;
      if (tags.Length != 0) s += "\n[tags] " + string.Join(", ", tags.Select(t => $"{t._1}={t._2}"));
      if (extras.Length != 0) s += "\n[extras] " + string.Join(", ", extras.Select(t => $"{t._1}={t._2}"));
      foreach (var ex in maybeException) s += "\n" + ex;
      return s;
    }
  }
}
