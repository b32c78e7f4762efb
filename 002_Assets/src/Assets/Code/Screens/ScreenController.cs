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
      IgnoreBackClicks ignoreBackPresses = null, ILog _log = null
    ) : base(
      screen => analytics.report(new AE_ScreenView(screen.analyticsScreenName())),
      initialScreen, GeneratedBuildInfo.emptyScene, eventStream, ModalDialog.handleBack, ignoreBackPresses, _log
    ) {}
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
