/*
 * Builds the mini-game puzzle picker. Init copies each puzzle's texture onto its button image and
 * reads a stored unlocked index, whose default is a random button index. It then sets up every
 * button through the shared lockable-button function, leaving only that index unlocked. A click
 * loads the matching solve scene additively and pushes a change-to-screen event. It also wires
 * that screen's next button to go back and open the following puzzle, wrapping to the first. The
 * puzzleSolveScreenActive flag blocks further loads until onEnter clears it.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.MiniGames;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.modules.puzzle;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Code.Screens.MiniGames;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using DisposableExts = com.beltelor.TLPLib.dispose.DisposableExts;

namespace Assets.Code.Screens.puzzle {
  [System.Serializable]
  public class PuzzleSelectionSceneRef : RuntimeSceneRefWithComponent<PuzzleSelectionScreenBinding> {}

  public class PuzzleSelectionScreenBinding : ScreenBehaviour {
    [SerializeField] [NotNull] [NonEmpty]
    [FormerlySerializedAs("puzzleButtons")]
    PuzzleSelectionButton[] _puzzleButtons;

    MiniGameButtonWithPuzzleSolveScreenRef[] __puzzleButtons;
    /// <summary>
    /// The projection of the serialized buttons to their solve-scene refs is built lazily on first
    /// access and then cached, so later changes to _puzzleButtons are not reflected.
    /// </summary>
    public MiniGameButtonWithPuzzleSolveScreenRef[] puzzleButtons => __puzzleButtons ??
      (__puzzleButtons = _puzzleButtons.Select(psb => psb.puzzleSolve).ToArray());

    [System.Serializable]
    public class MiniGameButtonWithPuzzleSolveScreenRef : MiniGameButtonWithRuntimeSceneRef<PuzzleSolveScreenRef> {}

    [System.Serializable]
    class PuzzleSelectionButton {
      [SerializeField] [NotNull] PuzzleBox _puzzle;
      [SerializeField] [NotNull] RawImage _image;
      [SerializeField] [NotNull] MiniGameButtonWithPuzzleSolveScreenRef _puzzleSolve;
      public PuzzleBox puzzles => _puzzle;
      public RawImage image => _image;
      public MiniGameButtonWithPuzzleSolveScreenRef puzzleSolve => _puzzleSolve;
    }

    public sealed class Init : DefaultScreen, GameUsableScreen {
      readonly PuzzleSelectionScreenBinding backing;
      readonly IObserver<ScreenEvent> eventStream;

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      readonly MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn;
      readonly LORVARELAnalytics analytics;
      readonly Option<MiniGameWithCoinsReward.MiniGameCoinsParams> maybeCoinsParams;

      public override bool useBackground { get { return false; } }
      public Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.none_; } }
      public void Dispose() { }

      bool puzzleSolveScreenActive;

      public Init(
        PuzzleSelectionScreenBinding backing,
        IObserver<ScreenEvent> eventStream,
        RuntimeSceneRef sceneRef,
        LoadingCoverBinding.Init loading,
        MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn,
        LORVARELAnalytics analytics,
        Option<MiniGameWithCoinsReward.MiniGameCoinsParams> maybeCoinsParams
      ) : base(ScreensEnum.MiniGamePuzzle, null) {
        this.backing = backing;
        this.eventStream = eventStream;
        this.setupButtonFn = setupButtonFn;
        this.analytics = analytics;
        this.maybeCoinsParams = maybeCoinsParams;
        // The non-empty wrapper supplies the index range for the random default below, so at least
        // one serialized button is expected, matching the NonEmpty attribute.
        var puzzleButtons = backing._puzzleButtons.ToImmutableArray().toNonEmpty().get;
        associatedScene = F.some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));
        foreach (var puzzleButton in backing._puzzleButtons) {
          puzzleButton.image.texture = puzzleButton.puzzles.texture;
        }
        // A fresh random index inside the button range is only the default argument of the stored
        // player integer under this key.
        var rng = Rng.now;
        var unlockedIdx = PrefVal.player.integer(
          "mini-games-unlocked-puzzle-index", 
          rng.nextIntInRange(puzzleButtons.a.indexRange(), ref rng)
        );
        // idx is a per-iteration copy because a C# for-loop variable is shared, so without it
        // every click callback would see the final count.
        for (var i = 0; i < puzzleButtons.a.Length; i++) {
          var idx = i;
          var btn = puzzleButtons.a[idx];
          setupButtonFn(
            btn.puzzleSolve.button, RxVal.cached(true),
            dt: btn.puzzleSolve.button.gameObject.asDisposableTracker(),
            lockEnabled: unlockedIdx.value != idx, 
            this.analyticsScreenName(),
            () => {
              // Repeated clicks are ignored while a solve screen is loading or shown, which
              // prevents loading two scenes at once.
              if (puzzleSolveScreenActive) return;

              puzzleSolveScreenActive = true;
              loadPuzzleSolveScreen(btn, idx, loading);
            }
          );
        }
      }

      void loadPuzzleSolveScreen(PuzzleSelectionButton scene, int idx, LoadingCoverBinding.Init loading) {
        // The loading cover is started without a blocker or spinner and is finished only after the
        // change-to-screen event is pushed.
        loading.startedLoading(showBlocker: false, showSpinner: false);
        // Loading additively keeps the selection scene loaded under the solve scene.
        scene.puzzleSolve.sceneRef.load(LoadSceneMode.Additive).onComplete(binding => {
          var screen = new PuzzleSolveScreenBinding.Init(
            binding, scene.puzzles, scene.puzzleSolve.sceneRef, analytics, maybeCoinsParams
          );
          eventStream.push(new ScreenEventChangeToScreen(screen));
          loading.finishedLoading();
          // The next button is available only while the solve screen's coins view is off, is
          // always locked, and is tied to the solve screen's tracker.
          setupButtonFn(
            screen.nextButton, screen.coinsViewEnabled.map(F.invert), screen.dt, lockEnabled: true,
            analyticsScreenName: this.analyticsScreenName(), () => {
              // The current solve screen is left first, then the next puzzle loads, wrapping
              // around: with 3 buttons and idx 2, nextIdx = modPositive(3, 3) = 0.
              eventStream.push(ScreenEventBackClicked.default_);
              var nextIdx = MathUtils.modPositive(idx + 1, backing._puzzleButtons.Length);
              if (Log.d.isDebug()) Log.d.debug(
                $"Loading next puzzle: current={idx}, next={nextIdx}, total={backing._puzzleButtons.Length}"
              );
              loadPuzzleSolveScreen(backing._puzzleButtons[nextIdx], nextIdx, loading);
            }
          );
        });
      }

      public override void onEnter() {
        base.onEnter();
        // Returning to this screen clears the guard so a puzzle can be opened again.
        puzzleSolveScreenActive = false;
      }

      public override GameObject gameObject { get { return backing.gameObject; } }
    }
  }
}
