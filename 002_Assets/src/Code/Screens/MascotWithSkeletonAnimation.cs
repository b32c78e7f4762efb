/*
 * Plays a Mascot's animations on a Spine SkeletonAnimation. Each animation slot the base class
 * asks for is answered from an animation name set in the inspector, and changeAnimation plays a
 * name by handing it to the skeleton.
 */
using System;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Code.Screens {
  public class MascotWithSkeletonAnimation : Mascot {
    [SerializeField, NotNull]
    SkeletonAnimation animation;
    [SerializeField, SpineAnimation, NotNull]
    string _talkingAnimation;
    [SerializeField, SpineAnimation, NotNull]
    string _movedOutAnimation;
    [SerializeField, SpineAnimation, NotNull]
    string _jumpingAnimation;
    [SerializeField, SpineAnimation, NotNull]
    string _sadAnimation;
    [SerializeField, SpineAnimation, NotNull]
    string _thankYouAnimation;

    protected override void changeAnimation(String animationName) {
      // Assigning AnimationName on a Spine SkeletonAnimation switches the animation it plays.
      animation.AnimationName = animationName;
    }

    public override Option<String> talkingAnimation => F.opt(_talkingAnimation);
    public override Option<String> jumpingAnimation => F.opt(_jumpingAnimation);
    public override Option<String> sadAnimation => F.opt(_sadAnimation);
    public override Option<String> thankYouAnimation => F.opt(_thankYouAnimation);
    /// <summary>
    /// No moved-in animation can be set for this mascot, so this slot is always empty.
    /// </summary>
    public override Option<String> movedInAnimation => F.none_;
    public override Option<String> movedOutAnimation => F.opt(_movedOutAnimation);
  }
}
