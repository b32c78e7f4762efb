using System.Collections.Generic;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;

namespace com.beltelor.TLPLib.Components.errors_in_your_face {
  /// <summary>
  /// Puts reported warnings and errors in front of the developer while enabled, instead of
  /// leaving them in the log.
  /// </summary>
  public static class ErrorsInYourFace {
    public class Init {
      /// <summary>Errors reported while false are not shown.</summary>
      public bool enabled;
      public int maxShown = 10;

      readonly List<string> _shown = new List<string>();

      public Init() {
        ErrorReporter.registerDefault(show, NeverDisposeDisposableTracker.instance, Log.Level.WARN);
      }

      void show(ErrorReporter.ErrorData data) {
        if (!enabled) return;
        _shown.Add($"[{data.level}] {data.entry.message}");
        if (_shown.Count > maxShown) _shown.RemoveAt(0);
        UnityEngine.Debug.LogWarning($"[{nameof(ErrorsInYourFace)}] [{data.level}] {data.entry.message}");
      }
    }
  }
}
