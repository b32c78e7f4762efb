/*
 * Keeps an optional log-level override in player prefs, applies it to a logger through
 * readLogLevel, and adds debug console commands to view, clear or set it.
 */
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia {
  public static class ReadLogLevel {
    /// <summary>
    /// An unreadable stored value falls back to none, so no override applies.
    /// </summary>
    public static readonly PrefVal<Option<Log.Level>> level =
      PrefVal.player.custom(
        "ReadLogLevel_level_v3", F.none<Log.Level>(), Log.Level_.optRw,
        PrefVal.OnDeserializeFailure.ReturnDefault
      );

    static ReadLogLevel() {
      // Commands are registered again on each console show.
      DConsole.instance.onShow += dc => {
        var rc = dc.registrarFor("ReadLogLevel");
        rc.register("current", () => level.value);
        rc.register("clear", () => level.value = F.none<Log.Level>());
        foreach (var l in EnumUtils.GetValues<Log.Level>()) {
          rc.register($"set {l}", () => level.value = l.some());
        }
      };
    }

    public static void readLogLevel(this ILog log) {
      // Runs only when a level is stored; with none the log keeps its current level.
      foreach (var l in level.value) {
        log.level = l;
      }
    }
  }
}
