using System;
using Assets.Code.Cars;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.PlayUI {
  using com.beltelor.TLPLib.Reactive;
  /// <summary>
  /// A play UI with the three kinds of controls (go, tilt/cancel and actions) and a health bar.
  /// Each control has the state the level gives it and the state the UI itself overrides it with;
  /// it works only where both let it.
  /// </summary>
  public abstract class StandardPlayUIBase : PlayUI {
    /// <summary>When the health bar shows.</summary>
    public enum HealthBindingState : byte { SameAsGoButton, Enabled, Disabled }

    /// <summary>What every standard play UI is made for: the car that the player drives.</summary>
    public class StandardPlayUIBaseParameters {
      public readonly BaseCar car;

      public StandardPlayUIBaseParameters(BaseCar car) { this.car = car; }

      public override string ToString() => $"{nameof(StandardPlayUIBaseParameters)}({nameof(car)}: {car})";
    }

    public abstract class Init : IDisposable {
      protected readonly DisposableTracker tracker = new DisposableTracker();

      /// <summary>Whether this UI shows how fast the car climbs.</summary>
      public readonly bool climbRateEnabled;

      readonly IRxRef<ButtonState>
        goState = RxRef.a(ButtonState.Enabled),
        tiltState = RxRef.a(ButtonState.Enabled),
        actionsState = RxRef.a(ButtonState.Enabled),
        goOverride = RxRef.a(ButtonState.Enabled),
        tiltOverride = RxRef.a(ButtonState.Enabled);
      readonly IRxRef<HealthBindingState>
        healthState = RxRef.a(HealthBindingState.SameAsGoButton),
        healthOverride = RxRef.a(HealthBindingState.SameAsGoButton);

      /// <summary>The UI's own say on the actions.</summary>
      public readonly IRxRef<ButtonState> actionsActiveOverride = RxRef.a(ButtonState.Enabled);

      public readonly IRxVal<ButtonState> goActive, tiltActive, actionsActive;
      /// <summary>Whether the health bar shows.</summary>
      public readonly IRxVal<bool> healthBarActive;

      protected readonly IRxRef<PauseState> _pauseState = RxRef.a(PauseState.PLAYING);
      public IRxVal<PauseState> pauseState => _pauseState;

      protected readonly IRxRef<PlayScreen.PlayState> _progressState = RxRef.a(PlayScreen.PlayState.PLAYING);
      /// <summary>How far the level has come.</summary>
      public IRxVal<PlayScreen.PlayState> progressState => _progressState;

      protected readonly Subject<Unit> _tutorialTriggered = new Subject<Unit>();
      /// <summary>Fires when the level shows the player a tutorial.</summary>
      public IObservable<Unit> tutorialTriggered => _tutorialTriggered;

      /// <summary>Completes when the race starts; at once unless a UI waits for something first.</summary>
      public virtual Future<Unit> raceStarted => Future.successful(F.unit);

      protected Init(bool climbRateEnabled) {
        this.climbRateEnabled = climbRateEnabled;
        goActive = goState.zip(goOverride, both);
        tiltActive = tiltState.zip(tiltOverride, both);
        actionsActive = actionsState.zip(actionsActiveOverride, both);
        healthBarActive = healthState.zip(healthOverride, goActive, (state, over, go) =>
          healthShown(state, go) && healthShown(over, go)
        );
      }

      /// <summary>A control works where both say so; it is drawn where both draw it.</summary>
      static ButtonState both(ButtonState a, ButtonState b) =>
        a == ButtonState.Disabled || b == ButtonState.Disabled ? ButtonState.Disabled
        : a == ButtonState.Enabled && b == ButtonState.Enabled ? ButtonState.Enabled
        : ButtonState.DisabledWithVisuals;

      static bool healthShown(HealthBindingState state, ButtonState go) =>
        state == HealthBindingState.SameAsGoButton ? go.enabledOrVisuals() : state == HealthBindingState.Enabled;

      /// <summary>The states that the level gives the controls.</summary>
      public void setControlsState(
        ButtonState go, ButtonState tilt, ButtonState actions, HealthBindingState healthBinding
      ) {
        goState.value = go;
        tiltState.value = tilt;
        actionsState.value = actions;
        healthState.value = healthBinding;
      }

      /// <summary>The states that the UI itself gives the controls.</summary>
      public void overrideControlsState(
        ButtonState goButton, ButtonState cancelButton, ButtonState jumpButton,
        HealthBindingState healthBarRevealState
      ) {
        goOverride.value = goButton;
        tiltOverride.value = cancelButton;
        actionsActiveOverride.value = jumpButton;
        healthOverride.value = healthBarRevealState;
      }

      /// <summary>Called by the play screen as the level goes on.</summary>
      public void setProgressState(PlayScreen.PlayState state) => _progressState.value = state;

      public virtual void Dispose() => tracker.Dispose();
    }
  }
}
