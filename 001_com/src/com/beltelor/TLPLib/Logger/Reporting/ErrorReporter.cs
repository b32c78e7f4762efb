using System;
using System.Collections.Immutable;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.TLPLib.Logger.Reporting {
  /// <summary>
  /// Hands warnings and errors that the log reports (see <see cref="report"/>) to the registered
  /// error trackers.
  /// </summary>
  public static class ErrorReporter {
    public struct AppInfo {
      public readonly string bundleIdentifier, productName;
      public readonly VersionNumber bundleVersion;

      public AppInfo(string bundleIdentifier, VersionNumber bundleVersion, string productName) {
        this.bundleIdentifier = bundleIdentifier;
        this.bundleVersion = bundleVersion;
        this.productName = productName;
      }

      public override string ToString() => $"{nameof(AppInfo)}({bundleIdentifier}, {bundleVersion}, {productName})";
    }

    public struct ErrorData {
      public readonly Log.Level level;
      public readonly LogEntry entry;
      public readonly Option<string> backtrace;

      public override string ToString() => $"{nameof(ErrorData)}({level}, {entry})";
    }

    public delegate void OnError(ErrorData data);

    static ImmutableList<OnError> handlers = ImmutableList<OnError>.Empty;

    /// <summary>
    /// Registers an error handler until the tracker is disposed. A handler that throws has its
    /// exception logged at onErrorLog.
    /// </summary>
    public static void registerDefault(OnError onError, IDisposableTracker disposableTracker, Log.Level onErrorLog) {
      OnError guarded = data => {
        try {
          onError(data);
        }
        catch (Exception e) {
          Log.d.log(onErrorLog, $"{nameof(ErrorReporter)}: error handler failed: {e}");
        }
      };
      handlers = handlers.Add(guarded);
      disposableTracker.track(new Reactive.Subscription(() => handlers = handlers.Remove(guarded)));
    }
  }
}
