/*
 * Serializable settings for the cross-promotion screens, plus an Init that builds them. Init wraps
 * each screen in loggedLazy, so a screen is only built the first time it is read. Each screen is
 * built from a clone of its inspector prefab and the dependencies passed to Init.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.MoreGames;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// Cross-promotion of the maker's other games: the "more games" screen, and the screen shown
  /// once every level is done that invites the player to try them.
  /// </summary>
  [Serializable]
  public class TryMoreGamesLORVARELModule {
    [SerializeField, NotNull] LORVARELMoreGamesScreen _moreGamesScreen;
    [SerializeField, NotNull] FinishedAllLevelsScreen _finishedAllLevelsScreen;
    /// <summary>
    /// Text handed to the finished-all-levels screen when it is built.
    /// </summary>
    [SerializeField] string _tryMoreDescription = "";

    public class Init {
      public readonly LazyVal<LORVARELMoreGamesScreen.InitBase> moreGames;
      public readonly LazyVal<FinishedAllLevelsScreen.Init> finishedAllLevels;

      /// <summary>Both screens, made the first time they are needed.</summary>
      public IEnumerable<LazyVal<IScreen<ScreensEnum>>> screens => new[] {
        moreGames.upcast<LORVARELMoreGamesScreen.InitBase, IScreen<ScreensEnum>>(),
        finishedAllLevels.upcast<FinishedAllLevelsScreen.Init, IScreen<ScreensEnum>>()
      };

      /// <summary>
      /// Only sets up the two lazy values here; no screen is created until one is read.
      /// </summary>
      public Init(
        TryMoreGamesLORVARELModule backing, LORVARELAnalytics analytics,
        IDelayedInitSubsystem<TLPXPromoStatefulConfig> xpromoConfig,
        com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse, Option<SoundInfo> finishedAllLevelsSound,
        IRxVal<bool> subscribedToValsaViaKids
      ) {
        // The named lazy value captures backing and the arguments, and reads them only at first
        // access, so they must still be valid then.
        moreGames = F.loggedLazy("MoreGamesScreen", () => new LORVARELMoreGamesScreen.InitBase(
          backing._moreGamesScreen.clone(), analytics, xpromoConfig, eventStream, canvasCamera, mouse,
          subscribedToValsaViaKids
        ));
        // Passes the optional finish sound and the inspector description along with the event
        // stream.
        finishedAllLevels = F.loggedLazy("FinishedAllLevelsScreen", () => new FinishedAllLevelsScreen.Init(
          backing._finishedAllLevelsScreen.clone(), eventStream, finishedAllLevelsSound, backing._tryMoreDescription
        ));
      }
    }
  }
}
