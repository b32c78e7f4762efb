/*
 * Derives editor and runtime locations for a named set of fallback ads: editor paths sit under the
 * generated resources directory as .asset files, while runtime paths are relative and carry no
 * extension.
 */
using com.beltelor.TLPLib.Filesystem;

namespace com.beltelor.ObroVia.FallbackAds {
  public class FallbackAdPaths {
    public readonly PathStr
      runtimeResourcesAssetPath,
      editorResourcesAssetPath,
      editorResourcesAdsDirectory;
    
    readonly PathStr runtimeResourcesAdsDirectory;

    public FallbackAdPaths(string name) {
      editorResourcesAssetPath = 
        BuildPaths.GENERATED_RESOURCES_DIR / ($"{name}.asset");
      editorResourcesAdsDirectory = 
        BuildPaths.GENERATED_RESOURCES_DIR / name;
      runtimeResourcesAdsDirectory = name;
      // The runtime asset path equals the runtime ads directory, so name "x" gives "x" for both.
      runtimeResourcesAssetPath = runtimeResourcesAdsDirectory;
    }

    public PathStr adEditorPath(string androidSku) =>
      editorResourcesAdsDirectory / $"{androidSku}.asset";

    public PathStr adRuntimePath(string androidSku) =>
      runtimeResourcesAdsDirectory / androidSku;
  }
}
