using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  /// <summary>
  /// An animation that plays as fast as the car goes: at speedMultiplier times the car's speed
  /// while it drives, and stopped while it stands.
  /// </summary>
  public abstract class CarAnimationSimple : CarAnimationBase {
    [SerializeField] float speedMultiplier = 0.1f;

    protected abstract void setSpeed(float speed);

    public override void update(
      BaseCar car, Option<ICarAudioPlayer> maybeCarAudio,
      BaseCar.DriveMode driveMode, int framesSinceLastWheelCollision
    ) => setSpeed(car.body.velocity.magnitude * speedMultiplier);
  }

  /// <summary>Several animations that play together.</summary>
  public class MultipleCarAnimations : CarAnimationBase {
    [SerializeField] CarAnimationBase[] animations = new CarAnimationBase[0];

    public override void inMenuUpdate() {
      foreach (var animation in animations) animation.inMenuUpdate();
    }

    public override void update(
      BaseCar car, Option<ICarAudioPlayer> maybeCarAudio,
      BaseCar.DriveMode driveMode, int framesSinceLastWheelCollision
    ) {
      foreach (var animation in animations) animation.update(car, maybeCarAudio, driveMode, framesSinceLastWheelCollision);
    }
  }
}
