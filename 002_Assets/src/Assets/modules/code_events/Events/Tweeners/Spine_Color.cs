/*
 * Tweener for a skeleton animation's skeleton color: it reads the current color as the extracted
 * value and writes tweened colors back.
 */
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.tweeners;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events.Tweeners {
  public class Spine_Color : SerializedTweener<Color, SkeletonAnimation> {
    public Spine_Color() : base(
      TweenOps.color, SerializedTweenerOps.Add.color,
      new SerializedTweenerOps.Extract<Color, SkeletonAnimation>(a => a.skeleton.GetColor()),
      new TweenMutator<Color, SkeletonAnimation>((c, s, r) => {
        // When r is true, c is added to the current color; otherwise c replaces it.
        if (r)
          s.skeleton.SetColor(s.skeleton.GetColor() + c);
        else
          s.skeleton.SetColor(c);
      }),
      Defaults.color
    ) { }
  }
}
