/*
 * In Awake, starts a linear tween that moves the material's main texture offset to endValue over
 * duration seconds, repeating endlessly.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Assets.Code.Utils {
  public class TextureOffsetAnimation : MonoBehaviour {
    public Vector2 endValue;
    public float duration;

    void Awake() {
      // Renderer.material gives this renderer its own material instance, so shared materials stay
      // untouched.
      var m = GetComponent<Renderer>().material;
      var seq = DG.Tweening.DOTween.To(
        getter: () => m.mainTextureOffset,
        setter: v => m.mainTextureOffset = v,
        endValue: endValue,
        duration: duration
      ).SetEase(Ease.Linear).SetLoops(-1);
    }
  }
}
