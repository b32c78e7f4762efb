using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.modules.screen_controller {
  /// <summary>One screen of the game's UI, as the screen controller moves between them.</summary>
  public interface IScreen {
    GameObject gameObject { get; }
    /// <summary>Analytics name parts, see IScreenExts.analyticsScreenName.</summary>
    string baseScreenName { get; }
    string nameSuffix { get; }
    bool backButtonEnabled { get; }
    bool useBackground { get; }
    /// <summary>True while the screen must not send screen events (during a transition, say).</summary>
    IRxVal<bool> blockScreenEvents { get; }
    /// <summary>A scene loaded for this screen, hidden while another screen is shown.</summary>
    Option<IScreenAssociatedScene> associatedScene { get; }
    Option<string> analyticsAdditionalData { get; }
    bool backWasPressed { get; }
    /// <summary>True when the screen dealt with the back press itself.</summary>
    bool handleBack();
    void onEnter();
    void onLeave();
  }

  public interface IScreen<ScreenType> : IScreen {
    ScreenType screenType { get; }
    /// <summary>False when going to newScreen should not keep this screen in the back history.</summary>
    bool recordInHistory(IScreen<ScreenType> newScreen);
  }

  /// <summary>A screen that the screen controller and its history stack can show.</summary>
  public interface IUsableScreen : IScreen, IDisposable { }
  public interface IUsableScreen<ScreenType> : IScreen<ScreenType>, IUsableScreen { }

  /// <summary>The scene that belongs to a screen (see ScreenAssociatedScene).</summary>
  public interface IScreenAssociatedScene {
    RuntimeSceneRef sceneRef { get; }
    void hide(ILog log);
    void unhide(ILog log);
  }
}
