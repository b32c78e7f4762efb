/*
 * When its event fires, switches the referenced Spine skeleton to the animation chosen in the
 * inspector from that skeleton's own animation list.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventSpineAnimationName : CodeEvent {
    [SerializeField] private SkeletonAnimation spineAnimation;
    [SerializeField, SpineAnimation("", "spineAnimation")] private string animationName;

    public override void onEvent() {
      spineAnimation.AnimationName = animationName;
    }

  }
}
