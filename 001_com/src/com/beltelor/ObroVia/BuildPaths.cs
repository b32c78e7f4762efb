/*
 * Fixed project-relative paths for generated assets, their Resources subfolder built with the /
 * operator, and the streaming assets folder.
 */
using com.beltelor.TLPLib.Filesystem;

namespace com.beltelor.ObroVia {
  public static class BuildPaths {
    public static readonly PathStr GENERATED_DIR = new PathStr("Assets/Generated");
    public static readonly PathStr GENERATED_RESOURCES_DIR =
      GENERATED_DIR / "Resources";
    public static readonly PathStr STREAMING_ASSETS_DIR = new PathStr("Assets/StreamingAssets");
  }
}
