/*
 * Drives an extra-level button with three looks: newly unlocked, unlocked but not yet played, and
 * played. The look is a per-player pref stored as a byte, so it lasts between sessions, and a
 * subscription switches the three objects to match it. Panel refreshes hide the button while the
 * level is locked. Once the level is unlocked, a refresh turns the newly-unlocked look into the
 * unplayed one, and the first click marks the level as played.
 */
using System;
using AdvancedInspector;
using Assets.Code;
using Assets.Code.Models;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Screens.ScreenElements {
  using com.beltelor.TLPLib.Reactive;
  public class ExtraLevelButtonMinecraft : ExtraLevelButtonBase {
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level is unlocked and was played")]
    GameObject _visited;
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level is unlocked and wasn't played")]
    GameObject _unvisited;
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level became unlocked for the first time")]
    GameObject _newlyUnlocked;

    public override ExtraLevelButtonBase.Init create(ExtraLevelButtonBase backing, IDisposableTracker tracker, 
                                IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked,
                                ExtraLevelId extraLevelId, WorldId worldId) {
      // backing must be an ExtraLevelButtonMinecraft, or the cast throws.
      return new Init((ExtraLevelButtonMinecraft) backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId);
    }

    /// <summary>
    /// Saved as its byte value by the pref serializer. NewUnvisited is the default when nothing has
    /// been saved.
    /// </summary>
    enum VisualState: byte { NewUnvisited, Unvisited, Visited }
    
    /** Plugin for ButtonWithCheckBoxPanelsView */
    public new class Init : ExtraLevelButtonBase.Init {
      public Init(ExtraLevelButtonMinecraft backing, IDisposableTracker tracker, 
                  IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked,
                  ExtraLevelId extraLevelId, WorldId worldId) : base(
                  backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId
      ) {
        // The key includes extraLevelId.prefKey, so each extra level keeps its own state. The
        // mapping reads the stored byte back as a VisualState and writes the state as a byte.
        var state = PrefVal.player.custom(
          $"extra-level-button-state|{extraLevelId.prefKey}",
          VisualState.NewUnvisited,
          SerializedRW.map(SerializedRW.byte_, b => ((VisualState) b).some(), a => (byte) a)
        );

        state.subscribe(tracker, a => {
          // Each state turns on exactly one of the three objects and turns off the other two.
          backing._newlyUnlocked.gameObject.SetActive(a == VisualState.NewUnvisited);
          backing._unvisited.gameObject.SetActive(a == VisualState.Unvisited);
          backing._visited.gameObject.SetActive(a == VisualState.Visited);
        });

        // On each refresh the button is hidden while the level is locked. Once the level is unlocked,
        // a NewUnvisited state is moved to Unvisited, so the newly-unlocked look is seen during the
        // first visit only and is gone on the next refresh.
        panelWasRefreshed.subscribe(tracker, _ => {
          backing.gameObject.SetActive(levelIsUnlocked.value);

          if (levelIsUnlocked.value && state.value == VisualState.NewUnvisited) {
            state.value = VisualState.Unvisited;
          }
        });

        // The future completes once, on the first click, and sets Visited. No code here moves a
        // state away from Visited. A click made while the state is still NewUnvisited goes
        // straight to Visited.
        backing._clickZone.onClick
          .toFuture()
          .onComplete(_ => {
            state.value = VisualState.Visited;
          });
      }
    }
  }
}
