/*
 * Serialized float tweener that animates BlockLightManager.globalLightValue, reading the current
 * value through the extractor and writing new values through the mutator.
 */
using UnityEngine;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.tweeners;

namespace Code.Blocks.tweens {
  [AddComponentMenu("")]
  public class BlockLightManager_GlobalLightValue : SerializedTweener<float, BlockLightManager> {
    public BlockLightManager_GlobalLightValue() : base(
      TweenOps.float_, SerializedTweenerOps.Add.float_,
      new SerializedTweenerOps.Extract<float, BlockLightManager>(a => { return a.globalLightValue; }),
      mutator, 1
    ) { }

    static readonly TweenMutator<float, BlockLightManager> mutator = new TweenMutator<float, BlockLightManager>(
      (value, target, relative) => {
        if (relative) target.globalLightValue += value;
        else          target.globalLightValue  = value;
      }
    );
  }
}
