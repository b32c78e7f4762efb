/*
 * Places a "+value" label at a world position and returns a parallel tween timeline. The timeline
 * lifts the label 7 units while fading its text alpha from 1 to 0 over the same duration.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class CoinCollectedAnimation : MonoBehaviour {
    [SerializeField, NotNull] Text _text;
    public TweenTimeline.Builder showAnimation(Vector3 spawnIn, uint coinValue, float animationDuration) {
      _text.text = $"+{coinValue}";
      transform.position = spawnIn;

        // Read after the position is set, so this equals spawnIn.
        var startPos = transform.position;
        var moveUp = transform.tweenPosition(startPos.withY(startPos.y + 7f), Eases.quadOut, animationDuration);
        var fade = _text.tweenColorAlpha(1, 0, Eases.circularIn, animationDuration);

      return TweenTimeline.parallel(moveUp, fade);
    }
  }
}
