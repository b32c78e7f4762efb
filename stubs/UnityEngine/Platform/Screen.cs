// Stand-in for the Unity engine: Screen, a fixed landscape phone screen that holds what is set on it, and SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
  public static class Screen {
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static float dpi => 320;
    public static int sleepTimeout { get; set; } = -2;
    public static bool autorotateToPortrait { get; set; } = true;
    public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    public static bool autorotateToLandscapeLeft { get; set; } = true;
    public static bool autorotateToLandscapeRight { get; set; } = true;

    public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
  }

  public static class SystemInfo {
    public static string deviceModel => "Desktop";
    public static bool supportsAccelerometer => false;
    // stable for this machine and user, as Unity's desktop players make it
    public static string deviceUniqueIdentifier => Convert.ToHexString(
      SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    // a desktop graphics card: uncompressed and DXT formats, none of the phone-only ones
    public static bool SupportsTextureFormat(TextureFormat format) =>
      format == TextureFormat.RGB24 || format == TextureFormat.RGBA32 || format == TextureFormat.DXT5;
  }
}
