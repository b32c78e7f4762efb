/*
 * Tweener for a skeleton animation's timeScale, extracting the current value and writing tweened
 * values back. It is hidden from the Add Component menu.
 */
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.tweeners;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events.Tweeners {
  [AddComponentMenu("")]
  public class Spine_TimeScale : SerializedTweener<float, SkeletonAnimation> {
    public Spine_TimeScale(): base(
      TweenOps.float_, SerializedTweenerOps.Add.float_,
      new SerializedTweenerOps.Extract<float, SkeletonAnimation>(a => a.timeScale),
      new TweenMutator<float, SkeletonAnimation>((v, o, r) => {
        // When r is true, v is added to timeScale; otherwise v is assigned.
        if (r) o.timeScale += v;
        else o.timeScale = v;
      }),
      Defaults.float_
    ) { }
  }
}
