using Assets.Code.Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Pony {
  /// <summary>
  /// Sits on the pony's object and puts its skeleton into the two-colour mode that the slots'
  /// dark and light colours need. PonySkin calls setAnimation on every apply; the mode is set
  /// once for each animation.
  /// </summary>
  public class PonySkinHelper : MonoBehaviour {
    SkeletonAnimation animation;

    public void setAnimation(SkeletonAnimation animation) {
      if (this.animation == animation) return;
      this.animation = animation;
      Spine2ColorHelper.set2ColorsMode(animation);
    }
  }
}
