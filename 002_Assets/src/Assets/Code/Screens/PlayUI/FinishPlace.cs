using System;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI {
  public static class FinishPlace {
    public static void create(
      IDisposableTracker tracker,
      GameObject gameObject,
      Option<FinishPlaceCounter> finishCounterOpt, // non capturing option to preserve non-allocating lambda even when there's no counter
      Option<uint> minimumPlaceToWinTheLevelOpt,
      IRxVal<PlayScreen.PlayState> playState,
      Act<FinishData> onRaceFinishedAction
    ) {
      var onRaceFinished = new Subject<FinishData>();
      onRaceFinished.subscribe(tracker, onRaceFinishedAction);

      // Starts at 1 and grows by one for each car that finishes, so it holds the player's place
      // when the player finishes; two cars ahead gives 3.
      var place = 1u;
      
      // the CarAutoPlay's Start() methods are going to run later, during bootstrap, so we wait for them to run
      ASync.NextFrame(gameObject, () => {
        // Only cars present on the next frame are counted; cars spawned later never raise the
        // place.
        foreach (var autoPlay in Object.FindObjectsOfType<CarAutoPlay>()) {
          autoPlay.finished.subscribe(tracker, b => {
            // Only true finish events count; false is ignored.
            if (b) place++;
          });
        }
      });
      
      playState.subscribe(tracker, state => {
        if (state == PlayScreen.PlayState.FINISHED) {
          // With no required place every finish counts as winning; with a required place of 3,
          // places 1 to 3 win.
          var isMinimumPlace = minimumPlaceToWinTheLevelOpt.fold(true, requiredPlace => place <= requiredPlace);
          onRaceFinished.push(new FinishData(place, isMinimumPlace));
        }
      });
      
      // The counter is initialised after the subject exists so it can subscribe to finish events.
      foreach (var finishCounter in finishCounterOpt)
        finishCounter.init(onRaceFinished);
    }
  }
}
