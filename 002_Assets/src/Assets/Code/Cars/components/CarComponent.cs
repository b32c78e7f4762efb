/*
 * Base for car parts that receive the car's body, maximum speed, drive mode and tilt on each fixed
 * update.
 */
using UnityEngine;

namespace Assets.Code.Cars.components {
  public abstract class CarComponent : MonoBehaviour {
    public abstract void fixedUpdate(
      Rigidbody2D body, float calculatedMaxSpeed, BaseCar.DriveMode driveMode,
      float tilt
    );
  }
}
