/*
 * Runs one puzzle as a coin-reward mini-game. Init builds the inner puzzle binding for the given
 * puzzle box, with no preset part states, and ties it to the base tracker. It then reports the
 * start and listens to the puzzle's completion stream. On true it reports completion and signals
 * that the mini-game is completed. On each value it shows or hides the next and retry buttons.
 */
using System;
using System.Collections.Generic;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.modules.puzzle;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.dispose;
using Code.Screens.MiniGames;

namespace Assets.Code.Screens.puzzle {
  [Serializable]
  public class PuzzleSolveScreenRef : RuntimeSceneRefWithComponent<PuzzleSolveScreenBinding> {}

  public class PuzzleSolveScreenBinding : ScreenBehaviour {
    [SerializeField] [NotNull] PuzzleSolveBinding puzzleSolveBinding;
    [SerializeField] [NotNull] MiniGameSelectButton nextButton;

    public class Init : MiniGameWithCoinsReward {
      readonly PuzzleSolveScreenBinding backing;
      /// <summary>
      /// Exposes the base tracker so the selection screen can tie the next button's setup to this
      /// screen's lifetime.
      /// </summary>
      public readonly IDisposableTracker dt;

      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public override bool useBackground { get { return false; } }

      public MiniGameSelectButton nextButton { get { return backing.nextButton; } }

      protected override Duration waitBeforeShowingCoins { get { return 0.5f.seconds(); } }
      /// <summary>
      /// The key the base class uses for this mini-game's stored data.
      /// </summary>
      protected override string minigamePrefKey { get { return "Puzzle"; } }

      public Init(PuzzleSolveScreenBinding backing, PuzzleBox puzzleBox, RuntimeSceneRef sceneRef,
      LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams)
        : base(ScreensEnum.PuzzleSolve, analytics, maybeCoinsParams) {
        this.backing = backing;
        this.dt = tracker;
        this.associatedScene = F.some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));

        var init = new PuzzleSolveBinding.Init(
          backing.puzzleSolveBinding, puzzleBox,
          F.none<Dictionary<Point2D, IRxRef<PuzzleSolveBinding.PartState>>>()
        );
        // Tracking the inner binding disposes it together with this screen.
        tracker.track(init);

        // The start is reported before subscribing, so it precedes any completion report.
        reportStart();
        // Only true values pass, so completion is reported and pushed each time the puzzle becomes
        // solved.
        init.puzzleCompletionRx.filter(a => a).subscribe(tracker, _ => {
          reportCompletion();
          _miniGameCompleted.push(F.unit);
        });

        // This runs on every value, so a false value, for example after a retry, hides both
        // buttons again.
        init.puzzleCompletionRx.subscribe(tracker, puzzleCompleted => {
          backing.nextButton.gameObject.SetActive(puzzleCompleted);
          init.retryButton.gameObject.SetActive(puzzleCompleted);
        });
      }

      public override GameObject gameObject { get { return backing.gameObject; } }
    }
  }
}
