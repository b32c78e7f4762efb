/*
 * Holds serialized references to five mini-game buttons, each paired with a runtime scene, plus a
 * buy-all button. The nested Init wraps them as a screen. Its constructor wires each button to
 * runGame, locking three game types except one chosen at random and kept in a player pref. A click
 * loads that game's scene behind the loading cover and builds the game's screen binding. On
 * success it disables the main camera and pushes a screen-change event; on failure it shows an
 * error dialog and logs the message. onEnter turns the camera back on.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.Unlock;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.puzzle;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using Code.Screens.MiniGames;
using UnityEngine;
using com.beltelor.ObroVia.AdNetworks;
using Assets.Code.Ads;
using DefaultScreen = Assets.Code.Screens.DefaultScreen;


namespace Assets.Code.MiniGames {
  public class MiniGamesScreen : ScreenBehaviour {
    [SerializeField, NotNull] private MemoryGameRef memory;
    [SerializeField, NotNull] private PuzzleGameRef puzzle;
    [SerializeField, NotNull] private ColoringGameRef coloring;
    [SerializeField, NotNull] private BalloonPopingGameRef balloonPopping;
    [SerializeField, NotNull] private MatchShapesGameRef matchShapes;
    [SerializeField, NotNull] private UIClickForwarder buyAllButton;

    public MemoryGameSceneRef memoryRef {
      get { return memory.sceneRef; }
    }

    public PuzzleSelectionSceneRef puzzleRef {
      get { return puzzle.sceneRef; }
    }

    public BalloonPopingGameSceneRef balloonRef {
      get { return balloonPopping.sceneRef; }
    }

    public MatchShapesGameSceneRef matchRef
    {
      get { return matchShapes.sceneRef; }
    }

    public ColoringBookSceneRef coloringSceneRef {
      get { return coloring.sceneRef; }
    }

    /// <summary>
    /// Returns the same scene reference as puzzleRef.
    /// </summary>
    public PuzzleSelectionSceneRef puzzleSelectionSceneRef {
      get { return puzzle.sceneRef; }
    }

    /// <summary>
    /// Returns an error when fewer cars are given than required, otherwise None. For example, 2
    /// cars with 3 required yields "(given 2, required 3)"; an equal count passes.
    /// </summary>
    public static Option<ErrorMsg> validate(
      MiniGameType type, NonEmpty<ImmutableList<CarBinding>> cars, int requiredCarCount
    ) {
      if (cars.a.Count < requiredCarCount) {
        return F.some(new ErrorMsg(
          $"{type} was given insufficient number of cars " +
          $"(given {cars.a.Count}, required {requiredCarCount})."
        ));
      }
      return Option<ErrorMsg>.None;
    }

    /// <summary>
    /// Stored as a byte through MiniGameType_.rw, so reordering members would change what persisted
    /// values mean.
    /// </summary>
    public enum MiniGameType : byte {
      Memory,
      MatchShapes,
      BalloonPopping,
      Puzzle,
      Coloring
    }

    private static class MiniGameType_ {
      /// <summary>
      /// Writes the enum as its byte and reads by casting the byte back.
      /// </summary>
      public static readonly ISerializedRW<MiniGameType> rw =
        SerializedRW.map(SerializedRW.byte_, (byte a) => ((MiniGameType) a).some(), a => (byte) a);
    }

    /// <summary>
    /// Non-generic subclasses, one per scene binding type, so each serialized field has a fixed
    /// scene-ref type.
    /// </summary>
    [Serializable] private sealed class MemoryGameRef :
      MiniGameButtonWithRuntimeSceneRef<MemoryGameSceneRef> { }
    [Serializable] private sealed class PuzzleGameRef :
      MiniGameButtonWithRuntimeSceneRef<PuzzleSelectionSceneRef> { }
    [Serializable] private sealed class ColoringGameRef :
      MiniGameButtonWithRuntimeSceneRef<ColoringBookSceneRef> { }
    [Serializable] private sealed class BalloonPopingGameRef :
      MiniGameButtonWithRuntimeSceneRef<BalloonPopingGameSceneRef> { }
    [Serializable] private sealed class MatchShapesGameRef :
      MiniGameButtonWithRuntimeSceneRef<MatchShapesGameSceneRef> { }

    /// <summary>
    /// Screen logic for the mini-game menu, built over a MiniGamesScreen and the shared services
    /// each mini-game binding needs.
    /// </summary>
    public sealed class Init : DefaultScreen, IHasBuyWholeGameButton, GameUsableScreen {
      private readonly MiniGamesScreen backing;
      private readonly LoadingCoverBinding.Init loading;
      private readonly Camera mainCamera;
      private readonly com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream;
      private readonly LazyVal<Screens.Factories.DialogFactory> dialogFactory;
      private readonly NonEmpty<ImmutableList<CarBinding>> cars;
      private readonly RewardedAds ads;
      private readonly MiniGamesCfg cfg;
      private readonly IRxVal<bool> bannerIsShowing;
      private readonly Cars.Customizable.CarMaterialFactory carMaterialFactory;
      private readonly LORVARELAnalytics analytics;
      private readonly Option<VirtualCoinsModule.Init> maybeGameCoins;

      /// <summary>
      /// Player pref naming the one lockable game that stays free. The fallback is picked at random
      /// from the same three types the constructor locks.
      /// </summary>
      private readonly PrefVal<MiniGameType> randomlyUnlocked =
        PrefVal.player.custom(
          "randomly-unlocked-minigame",
          new[] { MiniGameType.MatchShapes, MiniGameType.Memory, MiniGameType.BalloonPopping }.random().__unsafeGetValue,
          MiniGameType_.rw);

      private const string ERROR_MESSAGE_TO_USER =
        "Sorry, an error has occured. We have been notified and will fix this issue as soon as we can!";

      /// <summary>
      /// This screen has no coins view.
      /// </summary>
      public Option<IScreenWithCoinsView> asScreenWithCoinsView {
        get { return F.none_; }
      }

      public void Dispose() { }

      public UIClickForwarder buyAllContent { get { return backing.buyAllButton; } }
      public bool buyAllContentActive
      {
        get { return buyAllContent.gameObject.activeSelf; }
        // Showing is ANDed with monetizationEnabled, so the button stays hidden whenever
        // monetization is off.
        set { buyAllContent.gameObject.SetActive(cfg.monetizationEnabled && value); }
      }
      /// <summary>
      /// The buy-all button never shows a price here.
      /// </summary>
      public bool buyAllContentHasPrice { get { return false; } }

      public Init(
        MiniGamesScreen backing, LoadingCoverBinding.Init loading,
        NonEmpty<ImmutableList<CarBinding>> cars, com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream,
        Camera mainCamera,
        LazyVal<Screens.Factories.DialogFactory> dialogFactory, MiniGamesCfg cfg, RewardedAds ads, IRxVal<bool> bannerIsShowing,
        Cars.Customizable.CarMaterialFactory carMaterialFactory, LORVARELAnalytics analytics,
        Option<VirtualCoinsModule.Init> maybeGameCoins
      ) : base(ScreensEnum.MiniGames) {
        this.backing = backing;
        this.loading = loading;
        this.eventStream = eventStream;
        this.mainCamera = mainCamera;
        this.dialogFactory = dialogFactory;
        this.cars = cars;
        this.ads = ads;
        this.cfg = cfg;
        this.bannerIsShowing = bannerIsShowing;
        this.carMaterialFactory = carMaterialFactory;
        this.maybeGameCoins = maybeGameCoins;
        this.analytics = analytics;
        // Uses the setter so the button's initial visibility follows the monetization flag.
        this.buyAllContentActive = cfg.monetizationEnabled;

        // Clicks are always enabled, the button's game object owns the subscriptions, and a lock
        // applies only when requested and the type is not the randomly unlocked one.
        MiniGameSelectButton.Init setupButton(MiniGameSelectButton button, MiniGameType gameType, bool lockEnabled) =>
          setupLockableButton(
            button,
            RxVal.cached(true),
            button.gameObject.asDisposableTracker(),
            lockEnabled && gameType != randomlyUnlocked.value,
            this.analyticsScreenName(),
            () => runGame(gameType)
        );

        setupButton(backing.matchShapes.button, MiniGameType.MatchShapes, true);
        setupButton(backing.memory.button, MiniGameType.Memory, true);
        setupButton(backing.balloonPopping.button, MiniGameType.BalloonPopping, true);
        // Coloring and Puzzle are never locked at this level.
        setupButton(backing.coloring.button, MiniGameType.Coloring, false);
        setupButton(backing.puzzle.button, MiniGameType.Puzzle, false);
      }

      /// <summary>
      /// lockEnabled matters only through adAvailable. Rewarded-ad availability is watched only
      /// when the button is locked and rewarded-video monetization is on; otherwise it is a
      /// constant false. Puzzle and Coloring also receive this method so their own buttons follow
      /// the same rule.
      /// </summary>
      private MiniGameSelectButton.Init setupLockableButton(
        MiniGameSelectButton backing, IRxVal<bool> onClickEnabled,
        IDisposableTracker dt,
        bool lockEnabled, string analyticsScreenName,
        Action run
      ) {
        var adAvailable =
          (lockEnabled && cfg.rewardedVideoMonetizationEnabled) 
            ? ads.rewardedAdAvailable(RewardedPlacements.MINI_GAME).map(a => a == AdAvailability.AVAILABLE)
            : RxVal.cached(false);
        var b = new MiniGameSelectButton.Init(
          backing,
          onClickEnabled,
          dt,
          adAvailable,
          run,
          ads,
          analyticsScreenName,
          dialogFactory
          );
        return b;
      }

      /// <summary>
      /// Same parameter list as setupLockableButton, so that method can be handed to bindings as a
      /// value.
      /// </summary>
      public delegate MiniGameSelectButton.Init SetupMiniGameLockableButtonFn(
        MiniGameSelectButton backing,
        IRxVal<bool> onClickEnabled,
        IDisposableTracker dt, bool lockEnabled, string analyticsScreenName,
        Action run
      );

      /// <summary>
      /// Loads the scene and then turns its bound component into either an error or a usable
      /// screen.
      /// </summary>
      private Future<Either<ErrorMsg, GameUsableScreen>> loadWithNonEmptyCars<BindingType>(
        RuntimeSceneRefWithComponent<BindingType> miniGameSceneRef,
        Fn<BindingType, Either<ErrorMsg, GameUsableScreen>> create
      ) where BindingType : MonoBehaviour {
        return
          loadMiniGameScene(miniGameSceneRef)
          .map(create);
      }

      /// <summary>
      /// Coin reward parameters exist only when a coins module is present, paired with
      /// cfg.coinsForWinning. Memory and MatchShapes creation can yield an error, and their results
      /// are upcast to GameUsableScreen. Puzzle and Coloring always wrap their binding as a
      /// success. An undefined enum value throws.
      /// </summary>
      private Future<Either<ErrorMsg, GameUsableScreen>> createMiniGameScreen(MiniGameType type) {
        var maybeCoinsParams = maybeGameCoins.map(bindings =>
          new MiniGameWithCoinsReward.MiniGameCoinsParams(bindings, cfg.coinsForWinning));

        switch (type) {
          case MiniGameType.Memory: {
            return loadWithNonEmptyCars(
              backing.memory.sceneRef,
              binding =>
              MemoryScreenBinding.Init.create(
                cars, binding, eventStream, backing.memory.sceneRef, loading, carMaterialFactory, analytics,
                maybeCoinsParams
              )
              .mapRight(a => a.upcast<MemoryScreenBinding.Init, GameUsableScreen>())
            );
          }
          case MiniGameType.MatchShapes: {
            return loadWithNonEmptyCars(backing.matchShapes.sceneRef, binding =>
              MatchShapesScreenBinding.Init.create(
                cars, binding, eventStream, backing.matchShapes.sceneRef, loading, bannerIsShowing, carMaterialFactory,
                analytics, maybeCoinsParams
              )
              .mapRight(a => a.upcast<MatchShapesScreenBinding.Init, GameUsableScreen>())
            );
          }
          case MiniGameType.BalloonPopping: {
            return loadWithNonEmptyCars(backing.balloonPopping.sceneRef, binding =>
              new BalloonPoppingScreenBinding.Init(
                binding, eventStream, cars, backing.balloonPopping.sceneRef, loading, carMaterialFactory, analytics, maybeCoinsParams
              )
            );
          }
          // Puzzle takes no car list; it gets setupLockableButton for its selection buttons
          // instead.
          case MiniGameType.Puzzle: {
            return
              loadMiniGameScene(backing.puzzle.sceneRef)
              .map(binding =>
                F.right<ErrorMsg, GameUsableScreen>(
                  new PuzzleSelectionScreenBinding.Init(
                    binding, eventStream, backing.puzzle.sceneRef, loading, setupLockableButton, analytics,
                    maybeCoinsParams
                )
              )
            );
          }
          case MiniGameType.Coloring:
            return
              loadMiniGameScene(backing.coloring.sceneRef)
              .map(binding =>
                F.right<ErrorMsg, GameUsableScreen>(
                  new ColoringBookBinding.Init(
                    binding, eventStream, backing.coloring.sceneRef, setupLockableButton, analytics
                )
              )
            );
          default:
            throw new ArgumentOutOfRangeException("type", type, null);
        }
      }

      /// <summary>
      /// Clicks are ignored while the loading cover is active, so repeated taps do not start a
      /// second load.
      /// </summary>
      private void runGame(MiniGameType type) {
        if (loading.isActive.value) return;
        createMiniGameScreen(type)
          .onComplete(e => e.voidFold(
                        msg => logMiniGameError(msg, dialogFactory.strict),
                        switchToMiniGameScreen)
        );
      }

      /// <summary>
      /// The user sees a generic message while the specific error goes only to the log.
      /// </summary>
      private static void logMiniGameError(ErrorMsg errorMessage, Screens.Factories.DialogFactory dialogFactory) {
        dialogFactory.createShortInfo(ERROR_MESSAGE_TO_USER, "Close", ModalDialog.ButtonType.NEGATIVE);
        Log.d.error(errorMessage.s);
      }

      public override void onEnter() {
        base.onEnter();
        // Turns the camera back on, since switchToMiniGameScreen turned it off when leaving.
        mainCamera.enabled = true;
      }

      /// <summary>
      /// Disables this screen's camera before the event hands control to the mini-game screen.
      /// </summary>
      private void switchToMiniGameScreen(GameUsableScreen miniGameScreen) {
        mainCamera.enabled = false;
        this.eventStream.push(new ScreenEventChangeToScreen(miniGameScreen));
      }

      /// <summary>
      /// Brackets each load with startedLoading and finishedLoading. The finish call is attached to
      /// the returned future and fires on its completion, whatever the result.
      /// </summary>
      private Future<A> loadMiniGameScene<A>(RuntimeSceneRefWithComponent<A> sceneRef) where A : MonoBehaviour {
        loading.startedLoading();
        var a = sceneRef.load();
        a.onComplete(_ => loading.finishedLoading());
        return a;
      }

      /// <summary>
      /// Back is consumed and ignored while a scene is loading.
      /// </summary>
      public override bool handleBack() { return loading.isActive.value || base.handleBack(); }

      public override GameObject gameObject { get { return backing.gameObject; } }
    }

  }
}
