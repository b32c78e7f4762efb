/*
 * Runs a second, independent AnimationState that loops one animation at its own time scale and
 * applies it to the target skeleton inside each UpdateLocal callback.
 */
using JetBrains.Annotations;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace Assets.Code.Spine {
  public class SpineAnimationSecondTrack : MonoBehaviour {
    public SkeletonAnimation animation;

    [SpineAnimation]
    public string animationName;
    public float timeScale = 1;

    AnimationState state;

    [UsedImplicitly]
    void Start() {
      // Built from the asset's shared state data but separate from the SkeletonAnimation's own
      // state, so its timing is independent.
      state = new AnimationState(animation.skeletonDataAsset.GetAnimationStateData());
      state.SetAnimation(0, animationName, true);
      animation.UpdateLocal += update;
    }

    void update(ISkeletonAnimation renderer) {
      var dt = timeScale * Time.deltaTime;
      state.Update(dt);
      // Applied after the main state's update, so its timelines override the same bones.
      state.Apply(animation.Skeleton);
    }
  }
}
