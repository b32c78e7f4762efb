using System;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens {
  /// <summary>A screen of this game: it can be shown by the screen controller and disposed of.</summary>
  public interface GameUsableScreen : IUsableScreen<ScreensEnum>, IDisposable {
    /// <summary>Some when the screen shows the coins view.</summary>
    Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }
  }
}
