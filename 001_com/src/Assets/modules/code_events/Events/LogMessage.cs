/*
 * Logs a fixed message at a chosen level through the default logger when fired.
 */
using System;
using AdvancedInspector;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class LogMessage : CodeEvent {
    public Log.Level Level = Log.Level.DEBUG;
    public String Message = "";

    public override void onEvent() {
      // Skips building the entry when that level is filtered out.
      if (Log.@default.willLog(Level))
        Log.@default.log(Level, LogEntry.simple(Message, true, context: this));
    }
  }
}
