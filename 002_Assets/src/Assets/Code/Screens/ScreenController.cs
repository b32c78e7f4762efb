using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using UnityEngine;

namespace Assets.Code.Screens {
  /**
   * Implement ScreenController for BB game.
   * 
   * This will report screen views and ignore back presses when modal is open. 
   **/
  public class ScreenController : ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum> {
    /// <summary>
    /// Every screen shown is reported as an analytics screen view by its analytics name, and back
    /// presses go to the modal dialog handler first.
    /// </summary>
    public ScreenController(
      LORVARELAnalytics analytics, GameUsableScreen initialScreen, Subject<ScreenEvent> eventStream,
      IgnoreBackClicks ignoreBackPresses = null, ILog _log = null,
      Fn<ScreensEnum, Option<GameUsableScreen>> screenOf = null
    ) : base(
      screen => analytics.report(new AE_ScreenView(screen.analyticsScreenName())),
      initialScreen, GeneratedBuildInfo.emptyScene, eventStream, ModalDialog.handleBack, ignoreBackPresses, _log
    ) {
      this.screenOf = screenOf ?? (_ => F.none_);
    }

    /// <summary>The game's screen of a type, where the game has one.</summary>
    readonly Fn<ScreensEnum, Option<GameUsableScreen>> screenOf;

    /// <summary>Opens the screen of the type over the current one; back returns from it.</summary>
    public void PushState(ScreensEnum screenType) {
      foreach (var screen in screenOf(screenType)) goToNextScreen(screen);
    }

    /// <summary>
    /// Goes to the screen of the type from wherever the player is. The history never holds a
    /// screen twice (going to one in it goes back to it), so this is the same move as a push.
    /// </summary>
    public void ForceGoTo(ScreensEnum screenType) => PushState(screenType);
  }

  public abstract class DefaultScreen: DefaultScreen<ScreensEnum> {
    protected DefaultScreen(
      ScreensEnum screenType, string nameSuffix = null
    ) : base(screenType, nameSuffix) {}
  }

  public class ForwardedScreen<A>: ForwardedScreen<A, ScreensEnum> where A : IScreen<ScreensEnum> {
    public ForwardedScreen(A backing) : base(backing) {}
  }

  class InitialScreen: DefaultScreen, GameUsableScreen {
    public override GameObject gameObject { get; }

    public InitialScreen() : base(ScreensEnum.Loading) {
      gameObject = new GameObject($"{nameof(InitialScreen)}");
    }

    /// <summary>
    /// Back is disabled while this start screen is shown.
    /// </summary>
    public override bool backButtonEnabled { get { return false; } }

    /// <summary>
    /// Never kept in history, so back navigation cannot return to the start screen.
    /// </summary>
    public override bool recordInHistory(IScreen<ScreensEnum> newScreen) {
      return false;
    }

    /// <summary>
    /// The placeholder object is created in the constructor and owned here, so leaving the screen
    /// destroys it.
    /// </summary>
    public override void onLeave() {
      Object.Destroy(gameObject);
    }

    public void Dispose() {}

    /// <summary>
    /// The start screen never shows a coin view.
    /// </summary>
    public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
  }
}
