using System;
using System.Collections.Generic;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.SolvoNor;
using Assets.Code.Transformers;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using ButtonState = Assets.Code.Screens.PlayUI.PlayUI.ButtonState;
using PauseState = Assets.Code.Screens.PlayUI.PlayUI.PauseState;
using HealthBindingState = Assets.Code.Screens.PlayUI.StandardPlayUIBase.HealthBindingState;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens {
  /// <summary>
  /// The screen on which a level is played. The screen itself stays; each level played on it is a
  /// <see cref="Init.LevelInit"/>, which the level's own objects reach through
  /// <see cref="instance"/> while it lasts.
  /// </summary>
  public class PlayScreen : ScreenBehaviour {
    /// <summary>Turns the movement controls on or off, for example while an attack plays.</summary>
    public delegate void EnableMovementControls(ButtonState state);

    /// <summary>How far a level has come: played, past the finish line, over.</summary>
    public enum PlayState : byte { PLAYING, FINISHED, ENDED }

    /// <summary>Whether the level drives the car by itself, and which way.</summary>
    public enum AutoMovement : byte { None, Forward, Backward }

    static readonly IRxRef<Option<Init.LevelInit>> _rxInstance = RxRef.a(F.none<Init.LevelInit>());
    static readonly List<Act<Init.LevelInit>> onInitialized = new List<Act<Init.LevelInit>>();

    /// <summary>The level being played, if any.</summary>
    public static IRxVal<Option<Init.LevelInit>> rxInstance => _rxInstance;
    public static Option<Init.LevelInit> instance => _rxInstance.value;
    /// <summary>The car the player drives in the level being played.</summary>
    public static Option<BaseCar> carInstance => instance.map(level => level.car);

    /// <summary>Runs the action for the level being played, or else once the next level is set up.</summary>
    public static void onPlayScreenInitialized(Act<Init.LevelInit> act) {
      foreach (var level in instance) {
        act(level);
        return;
      }
      onInitialized.Add(act);
    }

    public class Init : DefaultScreen, GameUsableScreen {
      /// <summary>The health of a hero in the heroes' levels, which set no other.</summary>
      const uint HERO_HEALTH = 5;

      readonly PlayScreen backing;
      readonly Camera mainCamera;
      readonly Option<SoundInfo> weaponSelectSound;
      /// <summary>Offered when the car is lost, where the game has the popup.</summary>
      readonly Option<RevivePopupBinding.Init> revivePopup;
      readonly LORVARELAnalytics analytics;
      /// <summary>How often the level being played was revived.</summary>
      readonly IRxRef<uint> revivesUsed = RxRef.a(0u);

      public Init(
        Camera mainCamera, PlayScreen backing, Option<TagPrefab<RevivePopupBinding>> revivePopupPrefab,
        RewardedAds ads,
        Option<VirtualCoinsModule.Init> coinsModuleOpt,
        Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<LevelCoinsData> levelCoinDataOpt,
        Option<LevelPremiumCurrencyData> levelPremiumCurrencyDataOpt,
        CarMaterialFactory carMaterialFactory,
        Camera canvasCamera,
        LazyVal<DialogFactory> dialogFactory,
        LORVARELAnalytics analytics,
        Option<SoundInfo> weaponSelectSound
      ) : base(ScreensEnum.Play) {
        // The coins picked up in a level are not set up by the screen itself: nothing that a level
        // uses asks it for them.
        this.mainCamera = mainCamera;
        this.backing = backing;
        this.weaponSelectSound = weaponSelectSound;
        this.analytics = analytics;
        revivePopup = revivePopupPrefab.map(prefab => {
          var popup = new RevivePopupBinding.Init(prefab.prefab.clone(parent: backing.transform), ads);
          popup.setActive(false);
          return popup;
        });
      }

      /// <summary>
      /// Makes the level's play UI as its kind asks: the weapons game's for its hero or for its car
      /// with the weapons, the tank's and the seeking projectile's with the car's launcher, the
      /// firefighters', the heroes' (the first time with its tutorial level), else the standard one.
      /// </summary>
      public Fn<StandardPlayUIParameters, StandardPlayUIBase.Init> playUIFor(
        StandardPlayUIBase ui, BaseCar car, Option<WeaponUpgradeData.Init> weaponData, int worldsUnlocked,
        string levelLabel
      ) => parameters => {
        // An attack stops the driving for a while; the actions stay as they are.
        void enableMovement(ButtonState state) {
          foreach (var level in instance) level.playUIInit.overrideControlsState(
            state, state, level.playUIInit.actionsActiveOverride.value, HealthBindingState.SameAsGoButton
          );
        }
        var projectile = car.GetComponentInChildren<CarProjectileBinding>();
        var seeking = car.GetComponentInChildren<CarSeekingProjectileBinding>();
        var seekingModule = car.GetComponentInChildren<SeekingProjectileModule>();
        switch (ui) {
          case SolvoNorPlayUI solvoNor when car is SolvoNorHeroCar hero:
            // The hero's death makes it lost; the level reads that.
            return new SolvoNorPlayUI.InitHero(solvoNor, parameters, hero, () => {});
          case SolvoNorPlayUI solvoNor when weaponData.isSome:
            var go = RxRef.a(ButtonState.Enabled);
            var tilt = RxRef.a(ButtonState.Enabled);
            var init = new SolvoNorPlayUI.InitCar(
              solvoNor, parameters, weaponData.get, car,
              F.opt(UnityEngine.Object.FindObjectOfType<SolvoNorControlsTutorialLevel>()), go, tilt, weaponSelectSound
            );
            go.zip(tilt, F.t).subscribe(solvoNor.gameObject, t => init.overrideControlsState(
              t._1, t._2, init.actionsActiveOverride.value, HealthBindingState.SameAsGoButton
            ));
            return init;
          case TankPlayUI tank when projectile:
            return new TankPlayUI.Init(tank, parameters, projectile, enableMovement);
          case SeekingProjectilePlayUI seekingUI when seeking && seekingModule:
            return new SeekingProjectilePlayUI.Init(
              seekingUI, seeking, parameters, mainCamera, RxVal.cached(true), seekingModule.shootingDirection,
              seekingModule.colliderTargetArea, car, enableMovement
            );
          case FirefighterPlayUI firefighter:
            return new FirefighterPlayUI.Init(firefighter, parameters);
          case BenTenPlayUI benTen:
            return benTen.init(
              car, mainCamera, new LevelInit.HealthManager(HERO_HEALTH), analytics, revivesUsed, worldsUnlocked,
              levelLabel, UnityEngine.Object.FindObjectOfType<BenTen.BenTenControlsTutorialLevel>()
            );
          default:
            return new StandardPlayUI.Init((StandardPlayUI) ui, parameters);
        }
      };

      public override GameObject gameObject => backing.gameObject;

      /// <summary>The coins are not shown while a level is played.</summary>
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none<IScreenWithCoinsView>();

      /// <summary>Leaving the screen ends the level played on it.</summary>
      public override void onLeave() {
        foreach (var level in instance) level.Dispose();
        base.onLeave();
      }

      public void Dispose() {
        foreach (var level in instance) level.Dispose();
      }

      /// <summary>
      /// One level played on the screen: the player's car, the play UI that drives it, the level's
      /// health if it has one, and how far the level has come (past the finish line the level
      /// finishes, and it is over once the finish delay has passed).
      /// </summary>
      public class LevelInit : IDisposable {
        /// <summary>How long, and how hard, a push from the level shakes the camera.</summary>
        const float FORCE_SHAKE_SECONDS = 0.2f, FORCE_SHAKE_MAGNITUDE = 0.1f;

        /// <summary>The health of a level that has one.</summary>
        public class HealthManager {
          public readonly uint maxHealth;
          public readonly IRxRef<uint> currentHealth;
          float invincibleUntil = float.MinValue;

          public HealthManager(uint maxHealth) {
            this.maxHealth = maxHealth;
            currentHealth = RxRef.a(maxHealth);
          }

          /// <summary>False while an invincibility cooldown runs.</summary>
          public bool isVulnerable() => Time.time >= invincibleUntil;

          public void setInvincibilityCooldown(float seconds) => invincibleUntil = Time.time + seconds;

          public override string ToString() =>
            $"{nameof(HealthManager)}({nameof(currentHealth)}: {currentHealth.value}/{maxHealth})";
        }

        readonly DisposableTracker tracker = new DisposableTracker();
        readonly IRxRef<PlayState> _playState = RxRef.a(PlayState.PLAYING);
        readonly IRxRef<AutoMovement> autoMovement = RxRef.a(AutoMovement.None);
        /// <summary>Tells that the lost car was revived.</summary>
        readonly Action revived;
        /// <summary>Where the shake put the camera, and by how much it moved it.</summary>
        Vector3 shakenPosition, shakeOffset;
        bool disposed, offeringRevive;

        public readonly BaseCar car;
        public readonly Camera mainCamera;
        public readonly StandardPlayUIBase.Init playUIInit;
        public readonly Option<HealthManager> healthOpt;

        /// <summary>Set to shake the camera for that long, that hard.</summary>
        public float customShakeSeconds, customShakeMagnitude;

        public IRxVal<PlayState> playState => _playState;
        /// <summary>Lost once the car was lost and not revived; read when the level has ended.</summary>
        public LevelState levelState { get; private set; } = LevelState.won;
        public IRxVal<PauseState> pauseState => playUIInit.pauseState;

        /// <summary>
        /// Sets the level up on the screen: the play UI is made for the car, and from now on the
        /// level is the screen's <see cref="instance"/>.
        /// </summary>
        public LevelInit(
          Init screen, BaseCar car,
          Fn<StandardPlayUIParameters, StandardPlayUIBase.Init> createPlayUI,
          Option<uint> maxHealth, Duration finishDelay, Action goHome, Action restart, Action revived
        ) {
          foreach (var previous in instance) previous.Dispose();

          this.car = car;
          this.revived = revived;
          screen.revivesUsed.value = 0;
          mainCamera = screen.mainCamera;
          healthOpt = maxHealth.map(max => new HealthManager(max));
          playUIInit = createPlayUI(new StandardPlayUIParameters(
            new StandardPlayUIBase.StandardPlayUIBaseParameters(car), autoMovement, goHome, restart
          ));
          tracker.track(playUIInit);
          foreach (var health in healthOpt) {
            if (playUIInit is StandardPlayUI.Init standard)
              standard.bindHealth(health.currentHealth, RxVal.cached(health.maxHealth));
          }

          _playState.subscribe(tracker, playUIInit.setProgressState);
          car.finishTrigger.subscribe(tracker, _ => {
            if (_playState.value != PlayState.PLAYING) return;
            _playState.value = PlayState.FINISHED;
            tracker.track(Future.delay(finishDelay, F.unit).onCompleteCancellable(__ => _playState.value = PlayState.ENDED));
          });
          tracker.track(ASync.EveryFrame(screen.backing, () => {
            shakeCamera();
            if (!disposed) checkLost(screen);
            return !disposed;
          }));

          _rxInstance.value = this.some();
          var waiting = onInitialized.ToArray();
          onInitialized.Clear();
          foreach (var act in waiting) act(this);
        }

        /// <summary>
        /// A car that is lost is offered the revive popup (a rewarded ad): watched, the car goes on;
        /// refused, or with no ad to show, the level ends lost.
        /// </summary>
        void checkLost(Init screen) {
          if (!car.lost || offeringRevive || _playState.value != PlayState.PLAYING) return;
          offeringRevive = true;
          var revive = screen.revivePopup.flatMap(popup => popup.showPopup());
          if (revive.isNone) {
            endLost();
            return;
          }
          tracker.track(revive.get.onCompleteCancellable(watched => {
            offeringRevive = false;
            if (!watched) {
              endLost();
              return;
            }
            car.lost = false;
            screen.revivesUsed.value++;
            this.revived();
          }));
        }

        void endLost() {
          levelState = LevelState.lost;
          _playState.value = PlayState.ENDED;
        }

        /// <summary>
        /// Moves the camera off by a random offset each frame while the shake lasts. The last
        /// offset is taken back first, unless something else (a camera that follows the car) has
        /// moved the camera since.
        /// </summary>
        void shakeCamera() {
          unshake();
          if (customShakeSeconds <= 0) return;
          customShakeSeconds -= Time.deltaTime;
          if (customShakeSeconds <= 0) return;
          var t = mainCamera.transform;
          shakeOffset = Random.insideUnitCircle * customShakeMagnitude;
          t.localPosition += shakeOffset;
          shakenPosition = t.localPosition;
        }

        void unshake() {
          var t = mainCamera.transform;
          if (shakeOffset != Vector3.zero && t.localPosition == shakenPosition) t.localPosition -= shakeOffset;
          shakeOffset = Vector3.zero;
        }

        /// <summary>The level pushed the car: the camera shakes a little.</summary>
        public void gotForce() {
          if (customShakeSeconds < FORCE_SHAKE_SECONDS) {
            customShakeSeconds = FORCE_SHAKE_SECONDS;
            customShakeMagnitude = FORCE_SHAKE_MAGNITUDE;
          }
        }

        public void setControlsActive(bool go, bool tilt, bool actions, HealthBindingState healthBinding) =>
          setControlsState(state(go), state(tilt), state(actions), healthBinding);

        static ButtonState state(bool enabled) => enabled ? ButtonState.Enabled : ButtonState.Disabled;

        public void setControlsState(ButtonState go, ButtonState tilt, ButtonState actions, HealthBindingState healthBinding) =>
          playUIInit.setControlsState(go, tilt, actions, healthBinding);

        public void setAutoMovement(AutoMovement movement) => autoMovement.value = movement;

        public void Dispose() {
          if (disposed) return;
          disposed = true;
          tracker.Dispose();
          if (mainCamera) unshake();
          if (instance.exists(level => level == this)) _rxInstance.value = F.none<LevelInit>();
        }
      }
    }
  }
}
