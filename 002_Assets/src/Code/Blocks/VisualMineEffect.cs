/*
 * Drives a mining visual on a Unity object: a sprite renderer whose image follows a reactive
 * sprite value and whose visibility follows a scale-in/out tween, plus a looping rotation of tool
 * transforms. The nested Init class wires these subscriptions and tweens and registers them in one
 * tracker, so a single Dispose tears them all down. The mining-state value controls playback.
 * Start fires the start events and plays the rotation. Stop and force stop fire the stop events
 * and halt it, and force stop also snaps the tools to the timeline's end state.
 */
using System;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  using com.beltelor.TLPLib.Reactive;
  public class VisualMineEffect : MonoBehaviour {
    [Serializable]
    public class TweenParameters {
      [SerializeField] UnityEngine.Transform[] _targets;
      [SerializeField] float _duration = 1;
      [SerializeField] Vector3 _startValue, _endValue;

      public override string ToString() {
        return $"{_startValue} to {_endValue}: {_duration}s";
      }

      public UnityEngine.Transform[] targets {
        get { return _targets; }
      }

      public Vector3 startValue {
        get { return _startValue; }
      }

      public Vector3 endValue {
        get { return _endValue; }
      }

      public float duration {
        get { return _duration; }
      }
    }

    [SerializeField, NotNull] TweenParameters _toolRotateTweenParameters;
    [SerializeField, NotNull] ScaleInOutTween _toolScaleInOutTween;

    [SerializeField, NotNull] SpriteRenderer _spriteRenderer;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    Assets.modules.code_events.Events.CodeEvent[] _onStart =
      Assets.modules.code_events.Events.CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    Assets.modules.code_events.Events.CodeEvent[] _onStop =
      Assets.modules.code_events.Events.CodeEvent.empty;
    
    public class Init : IDisposable {
      public Init(
        VisualMineEffect backing,
        IRxVal<Sprite> spriteChanged,
        IRxVal<BlockActionIndicator.MiningAnimations> showMiningTool,
        IObserver<Unit> miningAnimationEnd
      ) {
        var scaleInOutTweenInit = new ScaleInOutTween.Init(backing._toolScaleInOutTween, showMiningTool);
        tracker.track(scaleInOutTweenInit);

        spriteChanged.subscribe(tracker, sprite => {
          backing._spriteRenderer.sprite = sprite;
        });

        // The sprite turns on when scale-in starts and off when scale-out finishes; the merged
        // stream starts as false, so the sprite stays hidden until the first scale-in.
        scaleInOutTweenInit.onScaleInStart
        .map(_ => true)
        .join(scaleInOutTweenInit.onScaleOutFinish.map(_ => false))
        .toRxVal(false)
        .subscribe(tracker, enabled => {
          backing._spriteRenderer.enabled = enabled;
        });

        var rotateTweenParameters = backing._toolRotateTweenParameters;
        var rotateTweenTimelineBuilder = TweenTimeline.Builder.create();
        // Each target adds one local-rotation tween from startValue to endValue with sine in-out
        // easing and the shared duration.
        foreach (var rotateTweenTarget in rotateTweenParameters.targets) {
          rotateTweenTimelineBuilder.append(
            Tweener.tweenLocalRotation(
              rotateTweenTarget, rotateTweenParameters.startValue, rotateTweenParameters.endValue,
              Eases.sineInOut, rotateTweenParameters.duration
            )
          );
        }

        // This callback is appended after all rotation tweens and pushes a unit to
        // miningAnimationEnd when playback reaches it.
        rotateTweenTimelineBuilder.append(new TweenCallback(_ => {
          miningAnimationEnd.push(F.unit);
        }));

        var rotateTweenManager = rotateTweenTimelineBuilder.build().managed(TweenManager.Loop.foreverYoYo);
        tracker.track(rotateTweenManager);
        
        // Any mining value other than Start, Stop or ForceStop leaves the effect unchanged.
        showMiningTool.subscribe(tracker, miningAnimation => {
          var startAnimation = miningAnimation == BlockActionIndicator.MiningAnimations.Start;
          var endAnimation = miningAnimation == BlockActionIndicator.MiningAnimations.Stop;
          var endAnimationForce = miningAnimation == BlockActionIndicator.MiningAnimations.ForceStop;

          if (startAnimation) {
            backing._onStart.invoke();
            rotateTweenManager.play(true);
          } else if (endAnimation || endAnimationForce) {
            backing._onStop.invoke();
            rotateTweenManager.stop();

            if (endAnimationForce) {
              // After stopping, this applies the state at the timeline's full duration, so the
              // tools jump to the end pose instead of staying where they were.
              rotateTweenManager.timeline.applyStateAt(rotateTweenManager.timeline.duration);
            }
          }
        });
      }

      /// <summary>
      /// Holds every subscription and tween manager created in the constructor, so Dispose releases
      /// them together.
      /// </summary>
      private readonly DisposableTracker tracker = new DisposableTracker();

      public void Dispose() {
        tracker.Dispose();
      }
    }
  }
}
