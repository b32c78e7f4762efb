/*
 * Shows an indicator object for a mining tool when a notification names that tool, and hides it
 * again after a configured delay. NoToolIndicator holds the five indicator objects and their event
 * lists from the inspector, and Init wires them to an observable of optional tools. A value
 * holding a tool shows just that tool's indicator, fires its events and restarts the hide timer.
 * An empty value hides every indicator and cancels the timer. Disposing Init disposes the tracker
 * that the subscription is registered with.
 */
using System.Collections.Immutable;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Blocks {
  public class NoToolIndicator : MonoBehaviour {
    [SerializeField] Duration _activeTime;
    [SerializeField, NotNull] GameObject _axe;
    [SerializeField, NotNull] GameObject _pickaxe;
    [SerializeField, NotNull] GameObject _shovel;
    [SerializeField, NotNull] GameObject _waterBucket;
    [SerializeField, NotNull] GameObject _lavaBucket;
    
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] onAxe = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] onPickaxe = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] onShovel = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] onWaterBucket = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] onLaveBucket = CodeEvent.empty;

    public class Init : System.IDisposable {
      readonly DisposableTracker tracker = new DisposableTracker();

      public Init(NoToolIndicator backing, IObservable<Option<MiningTools.MiningTool>> forceStopAnimations) {
        void DisableAllIndicators() {
          backing._axe.SetActive(false);
          backing._pickaxe.SetActive(false);
          backing._shovel.SetActive(false);
          backing._waterBucket.SetActive(false);
          backing._lavaBucket.SetActive(false);
        }
        
        // Holds the pending hide timer. It starts as an empty disposable so that it can be
        // disposed before any timer exists.
        System.IDisposable delayCoroutine = F.emptyDisposable;
        tracker.track(delayCoroutine);
        // Keeps the last scheduled hide action so the empty-value branch can hide that indicator
        // at once. It starts as a no-op for the case where no tool has been shown yet.
        var delayActionOnCorrectTool = (System.Action) (() => { });
        
        DisableAllIndicators();

        forceStopAnimations.subscribe(tracker, opt => {
          if (opt.valueOut(out var miningTool)) {
            // Runs once per indicator, in order, and at most one call matches because the tool
            // values differ. For example, with Axe the pickaxe call hides its object, while the
            // axe call shows its object, invokes onAxe and replaces the hide timer. The remaining
            // three calls hide their objects.
            void SetActiveForTool(GameObject indicatorParent, Option<MiningTools.MiningTool> maybeTool, CodeEvent[] onCorrectTool) {
              var hasSelectedTool = maybeTool.exists(tool => miningTool == tool);
              indicatorParent.SetActive(hasSelectedTool);
              if (hasSelectedTool) {
                onCorrectTool.invoke();
                delayCoroutine.Dispose();
                delayActionOnCorrectTool = () => indicatorParent.SetActive(false);
                delayCoroutine = ASync.WithDelay(backing._activeTime, delayActionOnCorrectTool, backing);
              }
            }

            SetActiveForTool(
              backing._pickaxe, MiningTools.MiningTool.Pickaxe.some(), backing.onPickaxe
            );
            SetActiveForTool(
              backing._axe, MiningTools.MiningTool.Axe.some(), backing.onAxe
            );
            SetActiveForTool(
              backing._shovel, MiningTools.MiningTool.Shovel.some(), backing.onShovel
            );
            SetActiveForTool(
              backing._waterBucket, MiningTools.MiningTool.WaterBucket.some(), backing.onWaterBucket
            );
            SetActiveForTool(
              backing._lavaBucket, MiningTools.MiningTool.LavaBucket.some(), backing.onLaveBucket
            );
          }
          else {
            DisableAllIndicators();
            delayActionOnCorrectTool();
            delayCoroutine.Dispose();
          }
        });
      }
      
      public void Dispose() {
        tracker.Dispose();
      }
    }
  }
}
