/*
 * Drives a mascot through a Unity Animator by setting triggers: each animation the base class asks
 * for maps to a fixed trigger string, and changeAnimation records the trigger it sets so
 * movedInAnimation can replay it. From Start, the eyes trigger also fires on an 8-second repeating
 * timer.
 */
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  public class FKRMascotWithAnimator : global::Code.Screens.Mascot, IMB_Start {
    private const string MASCOT_ANIM_TALK = "talk";
    private const string MASCOT_ANIM_JUMP = "jump";
    private const string MASCOT_ANIM_SCALE = "scale";
    private const string MASCOT_ANIM_EYES = "eyes";
    private const string MASCOT_ANIM_SAD = "sad";
    [SerializeField] [NotNull] Animator mascotAnimator;

    public void Start() {
      ASync.EveryXSeconds(8, this, () => {
        // Set directly rather than through changeAnimation, so the blink never replaces
        // lastTrigger.
        mascotAnimator.SetTrigger(MascotTriggers.eyes.ToString());
        return true;
      });
    }

    protected override void changeAnimation(string animationName) {
      lastTrigger = animationName.some();
      mascotAnimator.SetTrigger(animationName);
    }

    public override Option<string> talkingAnimation => MASCOT_ANIM_TALK.some();
    public override Option<string> jumpingAnimation => MASCOT_ANIM_JUMP.some();
    public override Option<string> sadAnimation => MASCOT_ANIM_SAD.some();
    public override Option<string> thankYouAnimation => MASCOT_ANIM_SCALE.some();
    /// <summary>
    /// None until changeAnimation first runs, then the most recent trigger it set.
    /// </summary>
    public override Option<string> movedInAnimation => lastTrigger;
    public override Option<string> movedOutAnimation => F.none_;

    Option<string> lastTrigger = F.none_;
  }
}
