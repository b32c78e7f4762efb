using System;
using System.Diagnostics;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>
  /// Names a stretch of code for profiling: from construction to Dispose. The time it took goes
  /// to the debug log when debug logging is on.
  /// </summary>
  public readonly struct ProfiledScope : IDisposable {
    readonly string name;
    readonly long startTimestamp;

    public ProfiledScope(string name) {
      this.name = name;
      startTimestamp = Stopwatch.GetTimestamp();
    }

    public void Dispose() {
      if (!Log.d.isDebug()) return;
      var millis = (Stopwatch.GetTimestamp() - startTimestamp) * 1000.0 / Stopwatch.Frequency;
      Log.d.debug($"{nameof(ProfiledScope)}({name}): {millis:F2} ms");
    }
  }
}
