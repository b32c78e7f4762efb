/*
 * Reacts only when the player car's sickness, taken from materialChanged, flips. The caller keeps
 * the state and passes it by reference to run. On a change, nextState swaps the car audio to the
 * sick clip with forced pitch and volume, or restores the car's own clip. It also plays a got-sick
 * or heal sound when sounds are enabled and returns the new state.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code.Screens.play {
  struct SickCarStateMachine : IEquatable<SickCarStateMachine> {
    public readonly bool carWasSick;

    /// <summary>
    /// Only called when the flag differs, so each call flips carWasSick.
    /// </summary>
    SickCarStateMachine nextState(bool carIsSick, Option<CarAudioPlayer> maybeAudioPlayer, SickCarAudioData data) {
      if (Log.d.isDebug()) Log.d.debug(
        $"{nameof(SickCarStateMachine)} state transition: " +
        $"{nameof(carWasSick)}={carWasSick}, {nameof(carIsSick)}={carIsSick}"
      );

      if (carIsSick) {
        foreach (var of in maybeAudioPlayer) {
          of.forcedPitch         = 1f.some();
          of.forcedMaxVolume     = data.sickVolume.some();
          of.changeAudioClip(data.sickAudio, doReset: true);
        }
        // The one-shot sound respects the sound setting, but the clip swap above happens either
        // way.
        if (AudioSettings.soundsEnabled.value) data.gotSickSound.playIfSet();
      }
      else {
        foreach (var of in maybeAudioPlayer) {
          // Clears both overrides set on getting sick, then reloads the clip from the player's own
          // data.
          of.forcedPitch         = of.forcedMaxVolume = Option<float>.None;
          of.changeAudioClip(of.data.audioClip, doReset: true);
        }
        if (AudioSettings.soundsEnabled.value) data.healSound.playIfSet();
      }

      return new SickCarStateMachine(carIsSick);
    }

    public static void run(
      ref SickCarStateMachine state, BaseCar car, SickCarAudioData sickCarAudioData
    ) {
      // If there is no player car, state stays unchanged.
      foreach (var pc in car.maybePlayerCar) {
        var carIsSick = car.materialChanged;
        // Without this check, the clip would be reset and the sound replayed on every call.
        if (state.carWasSick != carIsSick)
          state = state.nextState(carIsSick, pc.maybeCarAudioPlayer, sickCarAudioData);
      }
    }
    public SickCarStateMachine(bool carWasSick) { this.carWasSick = carWasSick; }

    public override string ToString() => $"SickCarStateMachine(carWasSick: {carWasSick})";

    /// <summary>
    /// The first term is zero, so the hash equals carWasSick's hash.
    /// </summary>
    public override int GetHashCode() =>
      unchecked(0 * 397) ^
      carWasSick.GetHashCode();

    public bool Equals(SickCarStateMachine other) => 
      carWasSick.Equals(other.carWasSick);

    /// <summary>
    /// A null object or any other type compares unequal.
    /// </summary>
    public override bool Equals(object obj) => obj != null && (obj is SickCarStateMachine && Equals((SickCarStateMachine) obj));
    public static bool operator ==(SickCarStateMachine left, SickCarStateMachine right) => left.Equals(right);
    public static bool operator !=(SickCarStateMachine left, SickCarStateMachine right) => !left.Equals(right);
  }
}
