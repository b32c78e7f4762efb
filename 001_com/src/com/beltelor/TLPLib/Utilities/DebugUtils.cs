using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Utilities {
  public static class DebugUtils {
    /// <summary>Writes the message to the engine's log as the given type of entry.</summary>
    public static void log(LogType type, object message) {
      switch (type) {
        case LogType.Log: Debug.Log(message); break;
        case LogType.Warning: Debug.LogWarning(message); break;
        case LogType.Exception: Debug.LogException(new Exception(message?.ToString())); break;
        // Error and Assert
        default: Debug.LogError(message); break;
      }
    }
  }
}
