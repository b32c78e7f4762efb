// Stand-in for DOTween (DG.Tweening.Plugins.Options): the options its tweeners carry.
namespace DG.Tweening.Plugins.Options {
  public enum OrientType { None }

  public struct PathOptions {
    // The path comes back to where it started.
    public bool isClosedPath;
    public OrientType orientType;
  }

  public struct ColorOptions {
    public bool alphaOnly;
  }

  public struct VectorOptions { }
  public struct QuaternionOptions { }
}
