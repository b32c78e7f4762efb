/*
 * Logging goes through ILog. willLog decides by level, and log takes a full LogEntry, while the
 * default interface methods and ILogExts wrap plain messages into entries first. UnityLog filters
 * by its level and writes to the engine's console, choosing the call by level. ScopedLog rewrites
 * each entry's message and hands it to another log, whose level it shares. Levels are stored as
 * bytes through Level_.rw.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.Logger {
  public interface ILog {
    /// <summary>The lowest level that gets logged.</summary>
    Log.Level level { get; set; }
    bool willLog(Log.Level l);
    void log(Log.Level l, LogEntry entry);

    bool isVerbose() => willLog(Log.Level.TRACE);
    bool isDebug() => willLog(Log.Level.DEBUG);
    bool isInfo() => willLog(Log.Level.INFO);
    bool isWarn() => willLog(Log.Level.WARN);

    void verbose(object msg, Object context = null) => ILogExts.log(this, Log.Level.TRACE, msg, context);
    void debug(object msg, Object context = null) => ILogExts.log(this, Log.Level.DEBUG, msg, context);
    void info(object msg, Object context = null) => ILogExts.log(this, Log.Level.INFO, msg, context);
    void warn(object msg, Object context = null) => ILogExts.log(this, Log.Level.WARN, msg, context);
    void error(object msg, Object context = null) => ILogExts.log(this, Log.Level.ERROR, msg, context);
    void error(Exception ex, Object context = null) => ILogExts.error(this, ex, context);
    void error(string msg, Exception ex, Object context = null) => ILogExts.error(this, msg, ex, context);
  }

  public static class Log {
    /// <summary>
    /// Ordered by severity from 0 to 4. So comparisons such as l &gt;= level rank TRACE lowest and
    /// ERROR highest.
    /// </summary>
    public enum Level : byte { TRACE, DEBUG, INFO, WARN, ERROR }

    public static class Level_ {
      /// <summary>
      /// Reads reject bytes above ERROR: 3 gives WARN, and 7 gives None. Writes store the enum's
      /// number.
      /// </summary>
      public static readonly ISerializedRW<Level> rw =
        SerializedRW.byte_.map(b => b <= (byte) Level.ERROR ? F.some((Level) b) : F.none<Level>(), l => (byte) l);
      public static readonly ISerializedRW<Option<Level>> optRw = SerializedRW.opt(rw);
    }

    /// <summary>The log everything goes to unless told otherwise.</summary>
    public static readonly ILog @default = new UnityLog(Level.INFO);
    /// <summary>Short for <see cref="@default"/>.</summary>
    public static ILog d => @default;
  }

  /// <summary>Writes through the engine's Debug.</summary>
  public sealed class UnityLog : ILog {
    public Log.Level level { get; set; }

    public UnityLog(Log.Level level) { this.level = level; }

    /// <summary>
    /// With level INFO, the levels INFO, WARN and ERROR pass, and TRACE and DEBUG are dropped.
    /// </summary>
    public bool willLog(Log.Level l) => l >= level;

    public void log(Log.Level l, LogEntry entry) {
      if (!willLog(l)) return;
      var line = $"[{l}] {entry}";
      switch (l) {
        case Log.Level.ERROR:
          // An error that carries an exception and no context object goes to LogException, which
          // shows the exception alone. Otherwise the formatted line goes to LogError with the
          // context; that line's entry text ends with the exception.
          if (entry.maybeException.valueOut(out var ex) && entry.context == null) UnityEngine.Debug.LogException(ex);
          else UnityEngine.Debug.LogError(line, entry.context);
          break;
        case Log.Level.WARN: UnityEngine.Debug.LogWarning(line, entry.context); break;
        default: UnityEngine.Debug.Log(line, entry.context); break;
      }
    }
  }

  /// <summary>A log that puts a scope in front of every message and hands it on.</summary>
  public sealed class ScopedLog : ILog {
    readonly string scope;
    readonly ILog backing;

    public ScopedLog(string scope, ILog backing) {
      this.scope = scope;
      this.backing = backing;
    }

    /// <summary>
    /// Reads and writes the backing log's level. Changing it here changes it for every user of that
    /// log.
    /// </summary>
    public Log.Level level { get => backing.level; set => backing.level = value; }
    public bool willLog(Log.Level l) => backing.willLog(l);
    public void log(Log.Level l, LogEntry entry) => backing.log(l, new LogEntry(
      $"{scope} {entry.message}", entry.tags, entry.extras, entry.reportToErrorTracking, entry.context,
      entry.maybeException
    ));
  }

  public static class ILogExts {
    public static ILog withScope(this ILog log, string scope) => new ScopedLog(scope, log);

    /// <summary>
    /// A LogEntry is passed on as it is, and the context argument is then ignored. Anything else
    /// becomes a simple entry built from its ToString, with null written as "null".
    /// </summary>
    public static void log(this ILog log, Log.Level l, object msg, Object context = null) =>
      log.log(l, msg is LogEntry entry ? entry : LogEntry.simple(msg?.ToString() ?? "null", context: context));

    public static void debug(this ILog log, object msg, Object context = null) => log.log(Log.Level.DEBUG, msg, context);
    public static void error(this ILog log, object msg, Object context = null) => log.log(Log.Level.ERROR, msg, context);

    public static void error(this ILog log, Exception ex, Object context = null) =>
      log.log(Log.Level.ERROR, new LogEntry(ex.Message, context: context, maybeException: F.some(ex)));
    public static void error(this ILog log, string msg, Exception ex, Object context = null) =>
      log.log(Log.Level.ERROR, new LogEntry($"{msg}: {ex.Message}", context: context, maybeException: F.some(ex)));
  }
}
