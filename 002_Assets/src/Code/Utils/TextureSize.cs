using System.Linq;
using com.beltelor.TLPLib.Components.DebugConsole;
using UnityEngine;

namespace Code.Utils {
  /// <summary>Debug console command that tells how much memory the loaded textures take.</summary>
  public static class TextureSize {
    public static void registerTextureConsole() {
      DConsole.instance.onShow += dc => {
        var reg = dc.registrarFor(nameof(TextureSize));
        reg.register("Loaded textures", () => {
          var textures = Object.FindObjectsOfType<Texture>();
          // 4 bytes a pixel, as uncompressed RGBA.
          var bytes = textures.Sum(t => 4L * t.width * t.height);
          return $"{textures.Length} textures, about {bytes / (1024 * 1024)} MB";
        });
      };
    }
  }
}
