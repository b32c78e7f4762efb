/*
 * Sets up the play screen for one of two modes: driving a car with two swappable weapons, or
 * running as a hero that can only jump. Both modes toggle the same scene objects in opposite
 * directions, so each constructor sets every shared object's active state itself. In car mode, a
 * choice on the weapon panel completes raceStarted, spawns both weapons on the car and hands
 * switching to a reactive flag, while an optional controls tutorial gates the buttons. In hero
 * mode, a jump button drives the car, and a one-time runner tutorial holds the car in place until
 * the first click. Subscriptions are registered with the inherited tracker.
 */
namespace Assets.Code.Screens.PlayUI {
  using System;
  using Assets.Code.Cars;
  using Assets.Code.Screens.PlayUI.Modules;
  using Assets.Code.SolvoNor;
  using Assets.Code.Weapons;
  using Assets.modules.code_events.Events;
  using Assets.modules.module_sounds;
  using JetBrains.Annotations;
  using UnityEngine;
  using System.Collections.Immutable;
  using com.beltelor.ObroVia.Components.Controller;
  using com.beltelor.TLPLib.Components;
  using com.beltelor.TLPLib.Concurrent;
  using com.beltelor.TLPLib.Data;
  using com.beltelor.TLPLib.Extensions;
  using com.beltelor.TLPLib.Functional;
  using com.beltelor.TLPLib.Reactive;
  using com.beltelor.TLPLib.Tween.fun_tween;
  using UnityEngine.UI;
  using static ButtonStateExts;

  public class SolvoNorPlayUI : StandardPlayUI {
    [SerializeField, NotNull] Assets.Code.Cars.SolvoNorHeroCar _heroCarPrefab;
    public SolvoNorHeroCar heroCarPrefab => _heroCarPrefab;
    [SerializeField, NotNull] UIDownUpForwarder jumpClick;
    [SerializeField, NotNull] private GameObject[] heroSpecificUI;
    [SerializeField, NotNull] private GameObject[] carSpecificUI;
    [SerializeField, NotNull] WeaponSelectPanel weaponPanel;
    [SerializeField, NotNull] Assets.Code.Screens.PlayUI.Modules.CooldownModule weaponButton;
    [SerializeField, NotNull] GameObject _runnerTutorial;
    /// <summary>
    /// Time between starting the hero's death and calling its onDeath callback.
    /// </summary>
    [SerializeField] Duration deathDelay;
    /// <summary>
    /// Tween length for weapon switches after the first one; the first selection uses 0.01 seconds
    /// instead.
    /// </summary>
    [SerializeField] Duration weaponScaleDuration;
    [SerializeField] Duration weaponSwapCoooldown;
    [SerializeField, NotNull] GameObject _weaponSwitchPointer, _goPointer;

    /// <summary>
    /// Car mode: weapon selection, weapon swapping and the optional controls tutorial.
    /// </summary>
    public class InitCar : Init {
      readonly BaseCar car;
      readonly Option<CarSprites> carSprites;

      public override Future<Unit> raceStarted { get; }

      /// <summary>
      /// Pairs a spawned weapon binding with the icon drawn on the fire button.
      /// </summary>
      struct WeaponInitData : IEquatable<WeaponInitData> {
        public readonly WeaponUpgradeBinding weaponBinding;
        public readonly Sprite uiIcon;

        public WeaponInitData(
          WeaponUpgradeBinding weaponBinding, Sprite uiIcon
        ) {
          this.weaponBinding = weaponBinding;
          this.uiIcon = uiIcon;
        }

        public override string ToString() {
          return $"WeaponInitData(weaponBinding: {weaponBinding}, uiIcon: {uiIcon})";
        }

        public override int GetHashCode() {
          unchecked {
            var hashCode = 0;
            // Seeded with 0, the first step reduces to the binding's hash, giving hash(binding) *
            // 397 ^ hash(icon); a null part counts as 0 and overflow wraps under unchecked.
            hashCode = (hashCode * 397) ^ (weaponBinding == null ? 0 : weaponBinding.GetHashCode());
            hashCode = (hashCode * 397) ^ (uiIcon == null ? 0 : uiIcon.GetHashCode());
            return hashCode;
          }
        }

        public bool Equals(WeaponInitData other) {
          return weaponBinding.Equals(other.weaponBinding) && uiIcon.Equals(other.uiIcon);
        }

        public override bool Equals(object obj) {
          if (ReferenceEquals(null, obj)) return false;
          return obj is WeaponInitData && Equals((WeaponInitData) obj);
        }

        public static bool operator ==(WeaponInitData left, WeaponInitData right) {
          return left.Equals(right);
        }

        public static bool operator !=(WeaponInitData left, WeaponInitData right) {
          return !left.Equals(right);
        }
      }

      public InitCar(SolvoNorPlayUI backing,
                     StandardPlayUIParameters parameters,
                     WeaponUpgradeData.Init weaponData,
                     BaseCar car,
                     Option<SolvoNorControlsTutorialLevel> controlsTutorialOpt,
                     IRxRef<ButtonState> goEnabled,
                     IRxRef<ButtonState> tiltEnabled,
                     Option<SoundInfo> weaponSelectSound)
        : base(backing, parameters) {
        this.car = car;
        // Empty when the car is not a player car; initWeaponButton then mounts weapons on the car
        // body.
        carSprites = car.maybePlayerCar.map(a => a.sprites);

        foreach (var go in backing.heroSpecificUI) go.SetActive(false);
        foreach (var go in backing.carSpecificUI) go.SetActive(true);
        backing._runnerTutorial.SetActive(false);

        var wPanel = backing.weaponPanel;
        var initData = new WeaponSelectPanel.Init(wPanel, weaponData.weapons, weaponSelectSound);
        tracker.track(initData);
        // raceStarted completes only when the weapon panel reports a selection, so the race waits
        // on that choice.
        raceStarted = Future<Unit>.async(out var _raceStarted);
        tracker.track(initData.onWeaponsSelected.onCompleteCancellable(selectedWeapons => {
          _raceStarted.complete(F.unit);
          wPanel.gameObject.SetActive(false);
          var (c, d) = selectedWeapons;
          // Order matters: wDatas[0] comes from the second tuple item, so the flag's starting
          // value true selects d.
          var wDatas = new[] { initWeaponButton(d), initWeaponButton(c), };
          var isFirstWeapon = RxRef.a(true);
          var weaponButtonSwitchButton = new SimpleCooldownModule(
            backing.weaponButton, actionsActive.isEnabled(),
            InputController.playerActions.x, backing.weaponSwapCoooldown
          );
          // Each swap click flips the flag, and the subscription below then re-selects the weapon.
          weaponButtonSwitchButton.onClick.subscribe(tracker, _ => isFirstWeapon.value = !isFirstWeapon.value);
          tracker.track(weaponButtonSwitchButton);
          // Stays false until the first selection, so the opening switch uses the near-instant
          // tween.
          var started = false;

          void selectCurrentWeapon(bool first) {
            var wData = first ? wDatas[0] : wDatas[1];
            selectWeaponSprite(wData.weaponBinding, started ? backing.weaponScaleDuration : 0.01f.second());
            // The fire button shows the icon of the weapon a swap would bring in. For example,
            // first = true activates wDatas[0] and shows wDatas[1]'s icon.
            backing.weaponButton.fireImage.sprite = (first ? wDatas[1] : wDatas[0]).uiIcon;
            started = true;
          }

          // Grows the selected weapon's scalers from zero to full size and calls its onActivate,
          // while every other weapon shrinks to zero and gets onDeactivate.
          void selectWeaponSprite(
            WeaponUpgradeBinding selected, Duration scaleDuration
          ) {
            foreach (var wData in wDatas) {
              var w = wData.weaponBinding;
              if (w == selected) {
                foreach (var scaler in w.scalers) {
                  scaler
                    .tweenScale(Vector3.zero, Vector3.one, Eases.linear, scaleDuration.seconds)
                    .managed().play(true);
                }
                w.onActivate.invoke();
              }
              else {
                foreach (var scaler in w.scalers) {
                  scaler
                    .tweenScale(Vector3.one, Vector3.zero, Eases.linear, scaleDuration.seconds)
                    .managed().play(true);
                }
                w.onDeactivate.invoke();
              }
            }
          }

          isFirstWeapon.subscribe(tracker, selectCurrentWeapon);

          // Keeps the tutorial only when its pref is still false; an already-finished tutorial is
          // destroyed, and none of the gating below runs.
          var undisposedTutorial = controlsTutorialOpt.flatMap((tutorial) => {
            var tutorialCompletedPrefVal = PrefVal.player.boolean("controls-tutorial-completed", false);
            if (tutorialCompletedPrefVal.value) {
              tutorial.destroy();
              return F.none_;
            }
            else return (tutorial, tutorialCompletedPrefVal).some();
          });

          // Iterating the option runs this body at most once.
          foreach (var (tutorial, tutorialCompletedPrefVal) in undisposedTutorial) {
            var tutorialInit = new SolvoNorControlsTutorialLevel.Init(tutorial, isFirstWeapon);
            // Saves completion so the next race destroys the tutorial instead of running it.
            tracker.track(tutorialInit.completed.toFuture()
            .onCompleteCancellable(_ => { tutorialCompletedPrefVal.value = true; }));
            tracker.track(tutorialInit);
            tutorialInit.weaponSwitchEnabled.subscribe(tracker, backing._weaponSwitchPointer.SetActive);
            tutorialInit.goEnabled.subscribe(tracker, backing._goPointer.SetActive);
            // A disabled swap button keeps its visuals but is drawn at half alpha.
            void setWeaponSwapEnabled(bool enabled) {
              actionsActiveOverride.value = enabled ?
                ButtonState.Enabled : ButtonState.DisabledWithVisuals;
              setupAlpha(backing.weaponButton.gameObject, enabled);
            }
            void setBarrelFireEnabled(bool enabled) {
              tiltEnabled.value = enabled ? ButtonState.Enabled : ButtonState.DisabledWithVisuals;
            }
            void setGoEnabled(bool enabled) {
              goEnabled.value = enabled ? ButtonState.Enabled : ButtonState.DisabledWithVisuals;
              setupAlpha(backing.goButtonImageGO, enabled);
            }
            // or2 enables a control once the tutorial is completed or the current step allows it.
            // For example, completed false and weaponSwitchEnabled true gives enabled.
            tutorialInit.completed.zip(tutorialInit.weaponSwitchEnabled, F.or2)
            .subscribe(tracker, setWeaponSwapEnabled);
            tutorialInit.completed.zip(tutorialInit.goEnabled, F.or2)
            .subscribe(tracker, setGoEnabled);
            // Barrel fire follows completion alone, with no per-step override.
            tutorialInit.completed
              .subscribe(tracker, setBarrelFireEnabled);
          }
        }));
      }

      /// <summary>
      /// Mounts the weapon's current-level prefab at the car sprite's position for this weapon, or
      /// on the car body if there is none. The local position is zeroed so the weapon sits exactly
      /// on that mount.
      /// </summary>
      WeaponInitData initWeaponButton(WeaponModel model) {
        var parent = carSprites
          .flatMap(cs => cs.getWeaponPosition(model.data))
          .getOrElse(car.body.transform);
        var binding = model.getCurrentLevelUpgrade.prefab.clone(null, null, parent);
        binding.transform.localPosition = Vector3.zero;
        return new WeaponInitData(binding, model.data.uiIcon);
      }

      /// <summary>
      /// Sets alpha to 1 or 0.5 on every Image under go and keeps each Image's RGB.
      /// </summary>
      static void setupAlpha(GameObject go, bool enabled) {
        var alpha = enabled ? 1f : 0.5f;
        foreach (var image in go.GetComponentsInChildren<Image>()) {
          image.color = image.color.withAlpha(alpha);
        }
      }
    }

    /// <summary>
    /// Hero mode: a single jump button with a one-time runner tutorial.
    /// </summary>
    public class InitHero : Init {
      readonly SolvoNorPlayUI backing;
      readonly SolvoNorHeroCar car;
      readonly Action onDeath;
      /// <summary>
      /// Uses its own pref key, separate from the car mode's controls tutorial.
      /// </summary>
      readonly PrefVal<Boolean> tutorialCompleted = PrefVal.player.boolean("runner-tutorial-completed", false);

      public InitHero(SolvoNorPlayUI backing,
                      StandardPlayUIParameters parameters,
                      SolvoNorHeroCar car, Action onDeath)
        : base(backing, parameters) {
        this.backing = backing;
        this.car = car;
        this.onDeath = onDeath;

        foreach (var go in backing.heroSpecificUI) go.SetActive(true);
        foreach (var go in backing.carSpecificUI) go.SetActive(false);
        // The weapon panel is hidden here, unlike in car mode, where it stays up until a
        // selection.
        backing.weaponPanel.gameObject.SetActive(false);
        backing._runnerTutorial.SetActive(false);

        var jumpButton = new PlayUIButton(
          backing,
          new[] { backing.jumpClick.gameObject },
          new[] { InputController.playerActions.x }
        );
        // The jump fires on press-down; the tutorial below reacts to the full click.
        jumpButton.onDown.subscribe(tracker, _ => car.jump());

        // Turns off the standard jump, cancel and go buttons and the health bar reveal, leaving
        // the custom jump button as the only input.
        overrideControlsState(
          jumpButton: ButtonState.Disabled,
          cancelButton: ButtonState.Disabled,
          goButton: ButtonState.Disabled,
          healthBarRevealState: StandardPlayUIBase.HealthBindingState.Disabled
        );

        // On a first run the car is held still and the tutorial shown until the player clicks
        // jump.
        if (!tutorialCompleted.value) {
          car.stayInPlace.value = true;
          backing._runnerTutorial.SetActive(true);
          // Only the first click ends the tutorial, which releases the car and saves completion;
          // later clicks just jump.
          jumpButton.onClick.subscribeForOneEvent(
            tracker: tracker,
            cb: _ => {
              car.stayInPlace.value = false;
              backing._runnerTutorial.SetActive(false);
              tutorialCompleted.value = true;
            }
          );
        }
      }

      /// <summary>
      /// Starts the car's death at once and calls onDeath only after deathDelay.
      /// </summary>
      public void initiateDeath() {
        car.initiateDeath();
        ASync.WithDelay(backing.deathDelay, onDeath);
      }
    }
  }
}
