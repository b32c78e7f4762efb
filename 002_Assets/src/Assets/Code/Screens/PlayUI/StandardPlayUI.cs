/*
 * Builds a car level's controls. The go and cancel zones become buttons that also answer the
 * controller's right and left actions, and each works only while its control state is Enabled.
 * Their images follow those states. On every physics frame of the car, while the game is neither
 * paused nor past playing, the held buttons or the level's auto movement decide the drive mode and
 * input. The pause button stops time and clones a pause panel whose buttons resume play, and may
 * then go home or restart. Dispose resumes play first.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Screens.Bindings;
using Code.Screens.PlayUI;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The play UI of a car level: a go zone (gas, tilts forward), a cancel zone (brake and reverse,
  /// tilts back), a pause button with its panel and, where the level has health, a health bar.
  /// </summary>
  public class StandardPlayUI : StandardPlayUIBase {
    [Serializable] public class PausePanelBindingPrefab : TagPrefab<PausePanelBinding> {}

    [SerializeField, NotNull] UIDownUpForwarder _goZone;
    [SerializeField, NotNull] UIDownUpForwarder _cancelZone;
    [SerializeField, NotNull] GameObject _goButtonImageGO;
    [SerializeField, NotNull] GameObject _cancelButtonImageGO;
    [SerializeField, NotNull] UIClickForwarder _pauseButton;
    [SerializeField, NotNull] PausePanelBindingPrefab _pausePanel;
    [SerializeField, CanBeNull] HealthBinding _healthBinding;

    public UIDownUpForwarder goZone => _goZone;
    public GameObject goButtonImageGO => _goButtonImageGO;

    public class Init : StandardPlayUIBase.Init {
      public readonly StandardPlayUI backing;
      readonly StandardPlayUIParameters parameters;
      /// <summary>
      /// Holds the cloned pause panel while paused, and none while playing.
      /// </summary>
      Option<PausePanelBinding> pausePanel = F.none<PausePanelBinding>();

      public Init(StandardPlayUI backing, StandardPlayUIParameters parameters) : base(climbRateEnabled: true) {
        this.backing = backing;
        this.parameters = parameters;

        // The go button counts as held only while goActive is Enabled. The cancel button does the
        // same with tiltActive.
        var goButton = new PlayUIButton(
          backing, new[] { backing._goZone.gameObject }, new[] { InputController.playerActions.right },
          null, () => goActive.value.isEnabled()
        );
        var cancelButton = new PlayUIButton(
          backing, new[] { backing._cancelZone.gameObject }, new[] { InputController.playerActions.left },
          null, () => tiltActive.value.isEnabled()
        );
        // An image stays shown while its control is DisabledWithVisuals, not only while it is
        // Enabled.
        goActive.subscribe(tracker, s => backing._goButtonImageGO.SetActive(s.enabledOrVisuals()));
        tiltActive.subscribe(tracker, s => backing._cancelButtonImageGO.SetActive(s.enabledOrVisuals()));

        // The car is driven every physics frame while the level is being played.
        var car = parameters.car;
        car.onFixedUpdate.subscribe(tracker, _ => {
          if (pauseState.value != PauseState.PLAYING || progressState.value != PlayScreen.PlayState.PLAYING) return;
          var auto = parameters.autoMovement.value;
          // Forward or Backward auto movement ignores the buttons. With None and both buttons
          // held, forward and backward are both true and the input is 1 - 1 = 0.
          var forward = auto == PlayScreen.AutoMovement.Forward || auto == PlayScreen.AutoMovement.None && goButton.isDown;
          var backward = auto == PlayScreen.AutoMovement.Backward || auto == PlayScreen.AutoMovement.None && cancelButton.isDown;
          car.updatePhysics(BaseCar.driveMode(forward, backward), (forward ? 1 : 0) - (backward ? 1 : 0));
        });

        backing._pauseButton.onClick.subscribe(tracker, _ => pause());
      }

      /// <summary>Shows the health that the level keeps in the health bar.</summary>
      public void bindHealth(IRxVal<uint> health, IRxVal<uint> maxHealth) {
        foreach (var binding in F.opt(backing._healthBinding)) {
          binding.bind(health, maxHealth, tracker);
          healthBarActive.subscribe(tracker, binding.setActive);
        }
      }

      void pause() {
        // A second press while paused would otherwise clone a second panel.
        if (pauseState.value == PauseState.PAUSED) return;
        _pauseState.value = PauseState.PAUSED;
        // A time scale of 0 stops the car's physics frames until resume sets it back to 1.
        Time.timeScale = 0;
        var panel = backing._pausePanel.prefab.clone(parent: backing.transform);
        pausePanel = panel.some();
        panel.resume.onClick.subscribe(panel.gameObject, _ => resume());
        panel.tintClickForwarder.onClick.subscribe(panel.gameObject, _ => resume());
        foreach (var close in panel.close.value) close.onClick.subscribe(panel.gameObject, _ => resume());
        // Home and restart resume first, so the time scale and pause state are back to playing
        // before the level is left.
        panel.home.onClick.subscribe(panel.gameObject, _ => { resume(); parameters.goHome(); });
        panel.restart.onClick.subscribe(panel.gameObject, _ => { resume(); parameters.restart(); });
      }

      void resume() {
        foreach (var panel in pausePanel) Object.Destroy(panel.gameObject);
        pausePanel = F.none<PausePanelBinding>();
        Time.timeScale = 1;
        _pauseState.value = PauseState.PLAYING;
      }

      public override void Dispose() {
        // Without this, disposing while paused would leave the time scale at 0 and the panel in
        // place.
        if (pauseState.value == PauseState.PAUSED) resume();
        base.Dispose();
      }
    }
  }
}
