/*
 * Adapts an external more-games popup to the screen system. The serialized prefab holder supplies
 * a manager, which the screen clones and initialises once at construction. Each call to show
 * creates an Init that hands that manager to the API's popup and maps its close callback to a back
 * event. The screen's game object is the cloned manager's.
 */
using System;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using ReadonlyWG = com.beltelor.TLPLib.Reactive.Readonly<float>;
namespace Assets.Code.Screens.MoreGames {
using com.beltelor.TLPLib.Reactive;
[Serializable]
public class RGMoreGamesManagerPrefab {
  [SerializeField, NotNull] WelvinorMoreGamesManager _moreGamesManager;
  public WelvinorMoreGamesManager moreGamesManager { get { return _moreGamesManager;} }
}

public class WelvinorMoreGamesScreen : DefaultScreen {
  readonly WelvinorMoreGamesManager moreGamesManager;

  public WelvinorMoreGamesScreen(RGMoreGamesManagerPrefab moreGamesManagerPrefab) : base(ScreensEnum.MoreGames) {
    // Cloning leaves the serialized prefab untouched, and init runs once here rather than on every
    // show.
    moreGamesManager = moreGamesManagerPrefab.moreGamesManager.clone();
    moreGamesManager.init();
  }

  public Init show(IWelvinorAPI welvinorApi, IObserver<ScreenEvent> eventStream) {
    return new Init(this, welvinorApi, eventStream);
  }

  public override UnityEngine.GameObject gameObject { get { return moreGamesManager.gameObject; } }

  public class Init : ForwardedScreen<WelvinorMoreGamesScreen>, GameUsableScreen {
    public Init(WelvinorMoreGamesScreen backing, IWelvinorAPI welvinorApi, IObserver<ScreenEvent> eventStream)
    : base(backing) {
      welvinorApi.showMoreGamesPopup(backing.moreGamesManager);
      // The assignment replaces the handler from any earlier show, so only the latest event stream
      // receives the back event.
      backing.moreGamesManager.onCloseClicked = () => eventStream.push(ScreenEventBackClicked.default_);
    }

    /// <summary>
    /// Nothing is released on dispose, and the close handler stays assigned afterwards.
    /// </summary>
    public void Dispose() {}

    public Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.none_; } }
  }
}
}
