using System;
using Assets.Code.Logging;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.MainMenu;
using Assets.modules.screen_controller;
using Assets.modules.unit_lifecycle;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using com.beltelor.LORVARELLib.View;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using static System.Linq.Enumerable;
using static com.beltelor.LORVARELLib.Concurrent.Future;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.MiniGames {
  /// <summary>
  /// Serializable so that Unity can store this scene reference in inspector fields, typed to the
  /// match-shapes screen component.
  /// </summary>
  [Serializable]
  public class MatchShapesGameSceneRef : RuntimeSceneRefWithComponent<MatchShapesScreenBinding> { }
}
