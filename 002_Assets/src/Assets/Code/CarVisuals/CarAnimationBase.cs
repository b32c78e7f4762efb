/*
 * Base for car animation components: a menu-time hook without inputs, and a per-step update that
 * takes the car, optional audio, drive mode and a wheel-contact frame count.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  public abstract class CarAnimationBase : MonoBehaviour {
    public abstract void inMenuUpdate();

    /// <summary>
    /// Receives the car state that subclasses use to drive their animation.
    /// </summary>
    public abstract void update(
      BaseCar car, Option<ICarAudioPlayer> maybeCarAudio,
      BaseCar.DriveMode driveMode, int framesSinceLastWheelCollision
    );
  }
}
