// Stand-in for the Unity engine: Debug, writing to the console.
using System;

namespace UnityEngine {
  public enum LogType { Error, Assert, Warning, Log, Exception }

  public static class Debug {
    // a release player, as shipped
    public static bool isDebugBuild => false;

    /// <summary>
    /// The context object is ignored here, while Unity uses it to select that object when the
    /// message is clicked in the Editor console.
    /// </summary>
    static void write(LogType type, object message, Object context) {
      var text = message?.ToString() ?? "Null";
      if (type == LogType.Log) Console.WriteLine(text);
      else Console.Error.WriteLine($"{type}: {text}");
    }

    public static void Log(object message) => write(LogType.Log, message, null);
    public static void Log(object message, Object context) => write(LogType.Log, message, context);
    public static void LogWarning(object message) => write(LogType.Warning, message, null);
    public static void LogWarning(object message, Object context) => write(LogType.Warning, message, context);
    public static void LogError(object message) => write(LogType.Error, message, null);
    public static void LogError(object message, Object context) => write(LogType.Error, message, context);
    public static void LogException(Exception exception) => write(LogType.Exception, exception, null);
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
  }
}
