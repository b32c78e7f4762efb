using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using Code.Screens;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// Everything one kind of game is made of: its worlds, prefabs, purchases, sounds and the
  /// screens it adds. Each game type says which optional parts it has.
  /// </summary>
  public abstract class DataForGameType : ScriptableObject {
    /// <summary>The play button on the start screen: a sprite for the built-in button, or a button prefab.</summary>
    [Serializable] public class PlayIconEither : UnityEither<Sprite, UIClickForwarder> {}
    [Serializable] public class SoundModuleOption : UnityOption<SoundModule> {}
    [Serializable] public class SpriteOption : UnityOption<Sprite> {}
    [Serializable] public class LogoUIOption : UnityOption<Assets.Code.UI.LogoUIBinding> {}

    [SerializeField, NotNull] WorldBinding[] _worlds = new WorldBinding[0];
    [SerializeField, NotNull] GamePrefabs _gamePrefabs;
    [SerializeField, NotNull] GameIAPs _gameIAPs;
    [SerializeField, NotNull] SoundModuleOption _voiceOver;
    [SerializeField, NotNull] SpriteOption _promoImage;
    [SerializeField, NotNull] SettingsScreenPrefab _settingsScreen;
    [SerializeField, NotNull] AboutScreen.AboutScreenPrefab _aboutScreen;
    [SerializeField, NotNull] MascotPrefab _mascot;
    [SerializeField, NotNull] TryMoreGamesLORVARELModule _tryMoreGamesLORVARELModule;
    [SerializeField, NotNull] PlayIconEither _playIcon;
    [SerializeField, NotNull] LogoUIOption _logoUI;
    [SerializeField, NotNull] GameObject _settingsButton;
    [SerializeField, NotNull] UnityOptionGameObject _aboutButtonOpt;

    public ImmutableList<WorldBinding> worlds => _worlds.ToImmutableList();
    public GamePrefabs gamePrefabs => _gamePrefabs;
    public GameIAPs gameIAPs => _gameIAPs;
    public Option<SoundModule> voiceOver => _voiceOver.value;
    public UnityOption<Sprite> promoImage => _promoImage;
    public SettingsScreenPrefab settingsSreen => _settingsScreen;
    public AboutScreen.AboutScreenPrefab aboutScreen => _aboutScreen;
    public MascotPrefab mascot => _mascot;
    public TryMoreGamesLORVARELModule tryMoreGamesLORVARELModule => _tryMoreGamesLORVARELModule;
    /// <summary>The start screen's play button, its logo, and its settings and about buttons.</summary>
    public PlayIconEither playIcon => _playIcon;
    public Option<Assets.Code.UI.LogoUIBinding> logoUI => _logoUI.value;
    public GameObject settingsButton => _settingsButton;
    public UnityOptionGameObject aboutButtonOpt => _aboutButtonOpt;

    public abstract Option<MiniGamesData> miniGamesData { get; }
    public abstract Option<CustomizationData> customizationData { get; }
    public abstract UseFirstTimeExperience useFirstTimeExperience { get; }
    public abstract Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup { get; }
    public abstract Option<LevelUpModule> maybeLevelUpModule { get; }
    public abstract Option<WeaponUpgradeData> maybeWeaponUpgrade { get; }

    /// <summary>Every purchase of the game on a store; game types add their own.</summary>
    public virtual IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) => _gameIAPs.all(store.storeKind);
  }
}
