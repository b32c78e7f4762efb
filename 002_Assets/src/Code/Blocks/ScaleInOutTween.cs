/*
 * Scales a transform between its starting scale and a configured end scale, driven by a stream of
 * mining animation states. Init builds two managed tweens, one that grows the transform and one
 * that shrinks it. A Start value runs the scale-in, Stop runs the scale-out, and ForceStop snaps
 * straight back. Init also exposes the end of the scale-out and the start of the scale-in as unit
 * streams. On disposal it restores the captured starting scale before releasing the tweens and the
 * subscription.
 */
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;

namespace Code.Blocks {
  public class ScaleInOutTween : MonoBehaviour {
    [SerializeField] Vector3 endScale;
    [SerializeField] float scaleInDuration = 0.1f;
    [SerializeField] float scaleOutDuration = 0.4f;
    
    public class Init : System.IDisposable {
      public readonly IObservable<Unit> onScaleOutFinish;
      public readonly IObservable<Unit> onScaleInStart;
      
      readonly DisposableTracker tracker = new DisposableTracker();
      readonly TweenManager scaleInTweenManager;
      readonly TweenManager scaleOutTweenManager;
      readonly ScaleInOutTween backing;
      readonly Vector3 startScale;

      public Init(ScaleInOutTween backing, IRxVal<BlockActionIndicator.MiningAnimations> showMiningTool) {
        this.backing = backing;
        // The scale is captured once, here, so the scale the object has when Init is built becomes
        // the rest scale that both tweens and Dispose return to.
        startScale = backing.transform.localScale;
        tracker.track(scaleInTweenManager = Tweener
          .tweenScale(backing.transform, startScale, backing.endScale, Eases.expoInOut, backing.scaleInDuration).managed()
        );
        tracker.track(scaleOutTweenManager = Tweener
          .tweenScale(backing.transform, backing.endScale, startScale, Eases.expoInOut, backing.scaleOutDuration).managed()
        );
        
        onScaleOutFinish = scaleOutTweenManager.onEnd.map(_ => F.unit);
        onScaleInStart = scaleInTweenManager.onStart.map(_ => F.unit);
        
        showMiningTool.subscribe(tracker, miningAnimation => {
          var scaleInAnimation = miningAnimation == BlockActionIndicator.MiningAnimations.Start;
          var scaleOutAnimation = miningAnimation == BlockActionIndicator.MiningAnimations.Stop;
          var forceStopAnimation = miningAnimation == BlockActionIndicator.MiningAnimations.ForceStop;

          if (scaleInAnimation) scaleIn();
          if (scaleOutAnimation) scaleOut();
          if (forceStopAnimation) {
            scaleInTweenManager.stop();
            scaleOutTweenManager.stop();
            // Applying the shrink timeline at its full duration snaps the transform to its end
            // state, the starting scale, without animating.
            scaleOutTweenManager.timeline.applyStateAt(scaleOutTweenManager.timeline.duration);
          }
        });
      }

      void scaleIn() {
        // Stopping the opposite tween first keeps the two tweens from writing the transform at the
        // same time.
        scaleOutTweenManager.stop();
        scaleInTweenManager.play(goingForward: true);
      }

      void scaleOut() {
        scaleInTweenManager.stop();
        scaleOutTweenManager.play(goingForward: true);
      }

      public void Dispose() {
        backing.transform.localScale = startScale;
        tracker.Dispose();
      }
    }
  }
}
