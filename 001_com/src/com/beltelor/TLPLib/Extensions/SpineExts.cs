using Spine.Unity;

namespace com.beltelor.TLPLib.Extensions {
  public static class SkeletonAnimationExts {
    /// <summary>How fast the skeleton's animations play: 1 is normal speed.</summary>
    public static void setTimeScale(this SkeletonAnimation skeleton, float timeScale) =>
      skeleton.timeScale = timeScale;
  }
}
