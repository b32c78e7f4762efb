using com.beltelor.ObroVia.LocalNotifications;
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// One world of the game as set up in the editor: its name, levels, cars, the screens it uses
  /// and how it can be bought.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/World")]
  public class WorldBinding : ScriptableObject {
    /// <summary>What a level's achievement icons stand for.</summary>
    public enum AchievementType { BACKFLIPS, FRONTFLIPS, STAR, TIME }

    /// <summary>Colors of the menu backgrounds while this world is selected.</summary>
    [Serializable]
    public struct BackgroundColors {
      public Color top, bottom;
    }
    [Serializable] public class BackgroundColorsOption : UnityOption<BackgroundColors> {}
    [Serializable] public class PermanentIAPOption : UnityOption<PermanentIAP> {}

    /// <summary>An extra (bonus) level: its saved-state key and how many gems it holds, if any.</summary>
    [Serializable]
    struct ExtraLevel {
      public string prefKey;
      public UnityOptionUInt collectableGems;
    }

    [SerializeField, NotNull] string _worldName = "";
    [SerializeField, NotNull] string _sceneName = "";
    [SerializeField] int _numberOfLevels;
    [SerializeField, NotNull] CarBinding[] _cars = new CarBinding[0];
    [SerializeField] int _unlockedCarCount = 1;
    [SerializeField] ExtraLevel[] _extraLevels = new ExtraLevel[0];
    [SerializeField, NotNull] NotificationTextsLists _notificationTexts;
    [SerializeField, NotNull] CarSelectScreenBase _carSelectScreenPrefab;
    [SerializeField, NotNull] LevelSelectScreen _levelSelectScreenPrefab;
    [SerializeField, NotNull] LevelFinishedScreenNormal _finishScreenPrefab;
    [SerializeField, NotNull] BackgroundColorsOption _backgroundColors;
    [SerializeField, NotNull] PermanentIAPOption _iap;

    public string worldName => _worldName;
    public string sceneName => _sceneName;
    public int numberOfLevels => _numberOfLevels;
    /// <summary>The world's cars; a world has at least one.</summary>
    public NonEmpty<ImmutableArray<CarBinding>> cars => NonEmpty<ImmutableArray<CarBinding>>.__unsafeNew(_cars.ToImmutableArray());
    /// <summary>How many of the first cars can be driven without unlocking them.</summary>
    public int unlockedCarCount => _unlockedCarCount;
    public ImmutableList<ExtraLevelId> extraLevels =>
      _extraLevels.Select(_ => new ExtraLevelId(_.prefKey, _.collectableGems.value)).ToImmutableList();
    /// <summary>A random one of the world's unlock notification texts.</summary>
    public NotificationTexts notificationTexts =>
      _notificationTexts.randomLocalNotificationText("A new world is open!", "Come and play it now.");
    public CarSelectScreenBase carSelectScreenPrefab => _carSelectScreenPrefab;
    public LevelSelectScreen levelSelectScreenPrefab => _levelSelectScreenPrefab;
    public LevelFinishedScreenNormal finishScreenPrefab => _finishScreenPrefab;
    public UnityOption<BackgroundColors> backgroundColors => _backgroundColors;
    /// <summary>Some when the world can be bought in the store.</summary>
    public Option<PermanentIAP> iap => _iap.value;
    /// <summary>Starts the keys this world's saved values are kept under.</summary>
    public string prefix => $"world-{_worldName}";
  }
}
