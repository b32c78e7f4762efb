/*
 * Plays a one-shot effect: over 0.4s the text graphic scales down from 2.5x to normal size while
 * fading in, then the icon object is shown and its animation restarted, and at 2.5s both are
 * hidden again. Start hides both objects and builds the paused sequence, runAnimations replays it
 * from the beginning, and OnDestroy kills it.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  public class BackflipEffectBinding : MonoBehaviour, IMB_Start, IMB_OnDestroy {
    [NotNull] public DOTweenAnimation iconAnim;
    [NotNull] public Graphic textGraphic;
    private Tween textTween;

    public void Start() {
      disableItems();
      
      // Auto-kill is off so that the finished sequence stays reusable for every runAnimations
      // call, which is why OnDestroy has to kill it explicitly.
      textTween = DOTween.Sequence().Pause().SetAutoKill(false)
        .AppendCallback(() => textGraphic.gameObject.SetActive(true))
        .Insert(0, textGraphic.transform.DOScale(1f, 0.4f).ChangeStartValue(Vector3.one * 2.5f).SetEase(Ease.InQuint))
        .Insert(0, textGraphic.DOFade(1f, 0.4f).ChangeStartValue(new Color(0f, 0f, 0f, 0f)).SetEase(Ease.Linear))
        .InsertCallback(0.4f, () => {
          iconAnim.gameObject.SetActive(true);
          iconAnim.tween.Restart(true);
        })
        .InsertCallback(2.5f, disableItems);
    }

    private void disableItems() {
      iconAnim.gameObject.SetActive(false);
      textGraphic.gameObject.SetActive(false);
    }

    public void runAnimations() => textTween.Restart(true);

    public void OnDestroy() => textTween.Kill();
  }
}
