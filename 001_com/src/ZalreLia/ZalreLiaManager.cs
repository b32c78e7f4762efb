using System.Collections.Generic;
using ZalreLia.Utilities;
using UnityEngine;

namespace ZalreLia {
  /// <summary>Starts the partner plugins: device information and the cloud preferences.</summary>
  public static class ZalreLiaManager {
    static bool initialized;

    public static void Initialize() {
      if (initialized) return;
      initialized = true;
      if (Application.platform == RuntimePlatform.Android) DeviceInfoManager.Initialize(new DeviceInfo());
      else DeviceInfoUnityEditor.Initialize();
      ZalreLiaCloudPref.Initialize();
      ZalreLiaLogs.Log("ZalreLiaManager.Initialize()->>Done, platform: " + DeviceInfoManager.GetPlatform());
    }
  }

  /// <summary>
  /// The plugins' remote variables, by name. GameBalancingPlugin fills them; a variable that is
  /// not there reads as an empty string.
  /// </summary>
  public static class PluginsManager {
    static readonly Dictionary<string, string> variables = new Dictionary<string, string>();

    public static string GetVariableValue(string variableName) =>
      variables.TryGetValue(variableName, out var value) ? value : "";

    internal static void SetVariables(IEnumerable<KeyValuePair<string, string>> values) {
      foreach (var kv in values) variables[kv.Key] = kv.Value;
    }
  }
}
