/*
 * Tracks the player's experience and level, and animates experience gains on a cloned experience
 * binding. Init builds two currency models, wires their reactive values to the binding's fill bar
 * and level text, and registers debug console actions. addExperience updates the saved values at
 * once, but queues a tween timeline that drives the view values. animateRecursive plays the queued
 * timelines one after another; once the queue is empty it resyncs the shown experience with its
 * saved value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Experience {
  public class LevelUpModule : ScriptableObject {
    public ExperienceModule experienceModule => _experienceModule;
    
    [SerializeField, NotNull] private ExperienceModule _experienceModule;
    [SerializeField, NotNull] private ExperienceBinding _experienceBinding;

    public class Init : IDisposable {
      private const float CROWN_SCALE = 1.5f;
      
      protected readonly CurrencyModel experienceModel;
      protected readonly CurrencyModel playerLevelModel;
      protected readonly ExperienceBinding.Init expBindingInit;

      private readonly LevelUpModule backing;
      public readonly IRxVal<int> playerLevelView;
      public ExperienceModule expModule => backing._experienceModule;
      protected readonly IDisposableTracker dt = new DisposableTracker();

      private readonly Queue<TweenManager> animQueue = new Queue<TweenManager>();
      private bool animRunning;

      public Init(LevelUpModule backing, Transform bindingParent) {
        this.backing = backing;
        playerLevelModel = new CurrencyModel("player-level");
        experienceModel = new CurrencyModel("current-experience");
        // The stored level is zero-based and is shown one-based, so a saved 0 displays as 1.
        playerLevelView = playerLevelModel.rx.map(lvl => lvl + 1);
        
        expBindingInit = new ExperienceBinding.Init(backing._experienceBinding.clone(
          parent: bindingParent
        ));
        
        // The fill is exp divided by the requirement of the level currently displayed; when no
        // requirement exists the bar shows full at 1.
        experienceModel.rx.subscribe(
          dt, exp =>
            expBindingInit.refreshExp(expForNextLevelView.fold(1f,
              next => exp / (float)next)));

        // Shows "MAX" when the displayed level has no further requirement, otherwise the one-based
        // level.
        playerLevelModel.rx.subscribe(
          dt, lvl => expBindingInit.setLevelText(
            expForNextLevelView.fold(() => "MAX", _ => (lvl + 1).ToString())
          )
        );

        DConsole.instance.onShow += dc => {
          var configsReg = dc.registrarFor("Unlock stuff");
          configsReg.register("Increase Level", () => playerLevelModel.savedValue++);
          configsReg.register("Add 1000 exp", () => addExperience(1000));
        };
      }

      public void setExpBindingActive(bool active) {
        expBindingInit.setActive(active);
      }

      /// <summary>
      /// The first property reads the requirement for the saved level; the second reads it for the
      /// view level, which lags behind while animations play.
      /// </summary>
      Option<uint> expForNextLevel =>
        expModule.playerLevelExp.a.get(playerLevelModel.value);
      Option<uint> expForNextLevelView =>
        expModule.playerLevelExp.a.get(playerLevelModel.viewValue);

      TweenTimelineElement tweenExp(float from, float to, float duration) =>
        Tweener.tweenFloat(from, to, Eases.linear, duration, f =>
          experienceModel.viewValue = Mathf.RoundToInt(f)
        );

      /// <summary>
      /// The crown scales up 1.5x over 0.6s, the view level then switches, and after one second the
      /// crown scales back over 0.4s.
      /// </summary>
      TweenTimelineElement tweenLevel(int level) =>
        TweenTimeline.Builder.create()
          .append(Tweener.tweenScaleRelative(expBindingInit.levelTransform, Vector2.one * CROWN_SCALE, Eases.quadOut, 0.6f))
          .append(new TweenCallback(_ => playerLevelModel.viewValue = level))
          .appendWithDelay(1.second(),
            Tweener.tweenScale(expBindingInit.levelTransform, Vector2.one * CROWN_SCALE, Vector2.one, Eases.linear, 0.4f)
          ).build();

      public void addExperience(uint exp) {
        var previousAmount = experienceModel.savedValue; 
        var newValue = experienceModel.savedValue + exp.toIntClamped();

        // At max level nothing is queued and saved experience stays unchanged.
        if (expForNextLevel.isSome) {
          var expTween = TweenTimeline.Builder.create();

          var amount = newValue;
          var i = 0;
          // Example: saved 80, gain 50, requirements 100 then 200 give amount 130; tween 80→100,
          // level up, amount 30; 200 > 30, so tween 0→30 and stop with 30 saved.
          while (expForNextLevel.isSome) {
            var levelUpExp = expForNextLevel.__unsafeGetValue.toIntClamped();
            var nextLevel = levelUpExp <= amount;

            // Only the first segment starts at the previous amount; later ones start from zero
            // because each level-up empties the bar.
            expTween.append(tweenExp(i == 0 ? previousAmount : 0, nextLevel ? levelUpExp : amount, 1f));
            if (!nextLevel) break;
            playerLevelModel.savedValue += 1;

            expTween.append(tweenLevel(playerLevelModel.savedValue));
            amount -= levelUpExp;
            i += 1;
          }

          experienceModel.savedValue = amount;
          animQueue.Enqueue(expTween.build().managed());
        }
        
        // Starts the chain only when idle; a running chain reaches the new timeline when its
        // current one ends.
        if (!animRunning) animateRecursive(); 
      }

      void animateRecursive() {
        if (animQueue.Any()) {
          animRunning = true;
          // Each timeline's end triggers the next call, so timelines play strictly in order.
          animQueue.Dequeue().play().onEnd.toFuture().onComplete(_ => animateRecursive());
        } else {
          animRunning = false;
          experienceModel.refreshViewValue();
        }
      }

      /// <summary>
      /// Releases the model subscriptions registered with dt.
      /// </summary>
      public void Dispose() => dt.Dispose();
    }
  }
}
