// Stand-in for DOTween Pro's components (DG.Tweening.DOTweenAnimation, DOTweenPath and their base
// DG.Tweening.Core.ABSAnimationComponent): a tween set up on a GameObject, made in Awake.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core {
  public abstract class ABSAnimationComponent : MonoBehaviour {
    public float delay;
    public float duration = 1;
    public Ease easeType = Ease.OutQuad;
    public int loops = 1;
    public LoopType loopType = LoopType.Restart;
    public bool autoPlay = true;
    public bool autoKill = true;
    public bool isRelative;
    public UpdateType updateType = UpdateType.Normal;
    public bool isIndependentUpdate;

    public Tween tween;

    /// <summary>
    /// Unlike DOTween Pro, which sends these calls to all tweens targeting the GameObject, this
    /// stub drives only this component's tween.
    /// </summary>
    public virtual void DOPlay() { if (tween != null) tween.play(); }
    public virtual void DOPause() { tween?.Pause(); }
    public virtual void DOPlayBackwards() { tween?.PlayBackwards(); }
    public virtual void DORewind() { tween?.Rewind(); }

    /// <summary>
    /// fromHere is ignored here; DOTween Pro uses it to restart a relative tween from the current
    /// place.
    /// </summary>
    public virtual void DORestart(bool fromHere = false) { tween?.Restart(); }

    protected void setup(Tween t) {
      t.SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetUpdate(updateType, isIndependentUpdate);
      t.SetEase(easeType);
      t.target = gameObject;
      t.OnKill(() => { if (tween == t) tween = null; });
      if (!autoPlay) t.Pause();
      tween = t;
    }
  }
}

namespace DG.Tweening {
  public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade }

  public class DOTweenAnimation : ABSAnimationComponent {
    public DOTweenAnimationType animationType;
    public bool isFrom;
    public Vector3 endValueV3;
    public float endValueFloat;
    public Color endValueColor = Color.white;

    void Awake() => CreateTween();

    // Makes the tween again; one still alive is killed first.
    public void CreateTween() {
      if (tween != null && tween.active) tween.kill(false);
      tween = null;
      var tr = transform;
      Tweener t;
      switch (animationType) {
        case DOTweenAnimationType.Move: t = tr.DOMove(endValueV3, duration); break;
        case DOTweenAnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration); break;
        case DOTweenAnimationType.Rotate:
          t = tr.DORotateQuaternion(Quaternion.Euler(endValueV3), duration); break;
        case DOTweenAnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration); break;
        case DOTweenAnimationType.Scale: t = tr.DOScale(endValueV3, duration); break;
        case DOTweenAnimationType.Color:
        case DOTweenAnimationType.Fade: {
          // Only a Graphic is supported here; without one no tween is made, where DOTween Pro also
          // handles renderers.
          var graphic = GetComponent<Graphic>();
          if (graphic == null) return;
          t = animationType == DOTweenAnimationType.Color
            ? graphic.DOColor(endValueColor, duration)
            : graphic.DOFade(endValueFloat, duration);
          break;
        }
        default: return;
      }
      if (isRelative) t.SetRelative();
      if (isFrom) t.From();
      setup(t);
    }

    public void DOGoto(float time, bool andPlay = false) { tween?.Goto(time, andPlay); }
  }

  // A tween of this object's local position along its waypoints.
  public class DOTweenPath : ABSAnimationComponent {
    public List<Vector3> wps = new List<Vector3>();
    public PathType pathType = PathType.CatmullRom;
    public bool isClosedPath;

    void Awake() {
      var t = transform.DOLocalPath(wps.ToArray(), duration, pathType);
      t.plugOptions.isClosedPath = isClosedPath;
      setup(t);
    }
  }
}
