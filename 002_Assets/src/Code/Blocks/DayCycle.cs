/*
 * Runs a repeating day/night loop in which each state schedules the next with a delayed callback:
 * Day, then DayToNight, then Night, then NightToDay, then Day again. On entering a state it starts
 * and kills creature spawners, and it plays or reverses the tween managers of every currently
 * enabled DayCycleTransitions. The instance tracker collects those enabled transitions into a
 * shared map. Disposing stops their tweens and cancels the pending delay.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Blocks {
  public class DayCycle: IDisposable {
    public enum State: byte { Day, DayToNight, Night, NightToDay } 
    public State currentState { get; private set; }

    [Serializable] public class StateOption : com.beltelor.TLPLib.unity_serialization.UnityOption<State> { }

    public static class State_ {
      /// <summary>
      /// Stored as one byte. Reading casts the byte to State and passes it through
      /// EnumUtils.checkOpt, and writing stores the enum's byte value.
      /// </summary>
      public static readonly ISerializedRW<State> rw =
        SerializedRW.map(
          SerializedRW.byte_,
          (byte byte_) => EnumUtils.checkOpt((State) byte_),
          (State dcs) => (byte) dcs
        );
    }

    public const State defaultDayCycleState = State.NightToDay;

    readonly IDisposableTracker tracker = new DisposableTracker();

    public void Dispose() {
      tracker.Dispose();
    }

    public DayCycle(DayCycleBindings dayCycleBindings, BlockGridManager manager, ActiveInstanceTracker<DayCycleTransitions> instances, State startingDayCycleState) {
      Dictionary<DayCycleTransitions, TweenManager> transitionsMap = new Dictionary<DayCycleTransitions, TweenManager>();
      // Dictionary.Add throws if the same instance is reported enabled twice without a disable in
      // between. A disable for an instance that is not in the map only logs an error.
      instances.track(tracker, transition => transitionsMap.Add(transition, CreateTweenManager(dayCycleBindings, transition)), transition => {
        TweenManager tweenManager;
        if (transitionsMap.TryGetValue(transition, out tweenManager)) {
          tweenManager.stop();
          transitionsMap.Remove(transition);
        }
        else Log.d.error("Tried to remove an unknown DayCycleTransitions", transition);
      });
      // Holds whichever delayed callback is pending. The local functions below reassign it, so the
      // disposal subscription cancels the latest one.
      IDisposable stateCoroutine = F.emptyDisposable;
      tracker.track(new Subscription(() => {
        foreach (KeyValuePair<DayCycleTransitions, TweenManager> keyValuePair in transitionsMap) keyValuePair.Value.stop();
        stateCoroutine.Dispose();
      }));

      currentState = startingDayCycleState;
      // currentState is assigned before the first RunState, so spawners started here already read
      // the starting state.
      RunState(currentState);

      void RunState(State state) {
        foreach (var creatureSpawner in dayCycleBindings.creatureSpawners) {
          // Spawners get a closure rather than a value, so they see later state changes. Inside
          // RunState it still returns the previous state until the assignment after the switch.
          if (creatureSpawner.runOn == state) creatureSpawner.start(() => currentState, manager);
          foreach (State v in creatureSpawner.killUponState.value) if (v == state) creatureSpawner.killCreatures();
        }

        switch (state) {
          case State.DayToNight:
            foreach (KeyValuePair<DayCycleTransitions, TweenManager> keyValuePair in transitionsMap) keyValuePair.Value.play();
            // Transitions last transitionDuration seconds, which matches the tween timescale set
            // in CreateTweenManager.
            StartCoroutine(State.Night, dayCycleBindings.transitionDuration);
            break;
          case State.NightToDay:
            foreach (KeyValuePair<DayCycleTransitions, TweenManager> keyValuePair in transitionsMap) keyValuePair.Value.play(false);
            StartCoroutine(State.Day, dayCycleBindings.transitionDuration);
            break;
          case State.Day:
            StartCoroutine(State.DayToNight, dayCycleBindings.dayDuration);
            break;
          case State.Night:
            foreach (KeyValuePair<DayCycleTransitions, TweenManager> keyValuePair in transitionsMap) keyValuePair.Value.reverse();
            StartCoroutine(State.NightToDay, dayCycleBindings.nightDuration);
            break;
          default:
            // Reached only for a value outside the four defined states.
            throw new ArgumentOutOfRangeException();
        }
        currentState = state;
      }
      void StartCoroutine(State nextState, float duration) => 
        stateCoroutine = ASync.WithDelay(duration, () => RunState(nextState));
      TweenManager CreateTweenManager(DayCycleBindings cycleBindings, DayCycleTransitions transitions) {
        TweenManager result = transitions.funTweenManager.manager;
        // Scales tween time so that a tween of length 1 lasts transitionDuration seconds. For
        // example, 4 seconds gives a timescale of 0.25, and a duration of 0 gives an infinite
        // float.
        result.timescale = 1.0f / cycleBindings.transitionDuration;
        return result;
      }
    }
  }
}
