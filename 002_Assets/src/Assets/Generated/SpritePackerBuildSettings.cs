using com.beltelor.TLPLib.Functional;

namespace Assets.Generated {
  /// <summary>
  /// Sprite packer settings the build was made with: the texture size the atlases were
  /// overridden to, none when the project's own settings were used.
  /// </summary>
  public static class SpritePackerBuildSettings {
    public static readonly Option<int> textureOverride = Option<int>.None;
  }
}
