// Stand-in for the Unity engine: Application, a desktop player on this machine.
using System;
using System.IO;

namespace UnityEngine {
  public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

  public enum SystemLanguage { English = 10 }

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

  public static class Application {
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static bool isEditor => false;
    public static bool isPlaying => true;
    public static string unityVersion => "2018.4.0f1";
    public static string identifier => "com.example.game";
    public static string productName => "Game";
    public static string version => "1.0.0";
    public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

    public static string persistentDataPath {
      get {
        // Unity builds this path from the company and product names; this stub reads an
        // environment variable instead, else falls back to a folder in the temp directory.
        var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-player-data");
        Directory.CreateDirectory(path);
        return path;
      }
    }

    public static SystemLanguage systemLanguage => SystemLanguage.English;
    public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

    /// <summary>
    /// Unity opens the URL in the browser; this stub only logs it.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log($"Application.OpenURL: {url}");
    // the player quits after this frame; the host sees EngineHost.quitRequested
    public static void Quit() => EngineHost.quit();
  }
}
