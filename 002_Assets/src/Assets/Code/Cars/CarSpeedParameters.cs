using System;

namespace Assets.Code.Cars {
  /// <summary>
  /// How fast a car drives: its wheels' motor speed and the force that pushes it right. apply puts
  /// them on a car, as EnemySpeedByDistance does when a bot's distance to the player changes.
  /// </summary>
  [Serializable]
  public class CarSpeedParameters {
    public float wheelSpeed = 1500;
    public float forceRight = 100;

    public void apply(Car car) {
      car.wheelSpeed = wheelSpeed;
      car.forceRight = forceRight;
    }
  }
}
