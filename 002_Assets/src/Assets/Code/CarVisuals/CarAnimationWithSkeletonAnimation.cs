/*
 * Drives a Spine skeleton by setting its playback time scale, and does nothing in the menu.
 */
using Spine.Unity;

namespace Assets.Code.CarVisuals {
  public class CarAnimationWithSkeletonAnimation : CarAnimationSimple {
    public SkeletonAnimation skeletonAnimation;

    public override void inMenuUpdate() { }

    /// <summary>
    /// A speed of 0 freezes playback and 2 plays twice as fast.
    /// </summary>
    protected override void setSpeed(float speed) { skeletonAnimation.timeScale = speed; }
  }
}
