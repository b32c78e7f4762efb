/*
 * Declares a serializable scene reference whose loaded scene is expected to carry a
 * MatchShapesScreenBinding component. The class adds no members of its own, so loading behaviour
 * comes entirely from RuntimeSceneRefWithComponent.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using static System.Linq.Enumerable;
using static com.beltelor.TLPLib.Concurrent.Future;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.MiniGames {
  /// <summary>
  /// A non-generic subclass gives Unity's serializer a concrete type that it can store in inspector
  /// fields.
  /// </summary>
  [Serializable]
  public class MatchShapesGameSceneRef : RuntimeSceneRefWithComponent<MatchShapesScreenBinding> { }
}
