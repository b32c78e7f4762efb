using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car with the standard driving model: a top speed, the force of its wheels and tilting by
  /// the player. Its speed can be boosted for a while.
  /// </summary>
  public abstract class BaseCarStandard : BaseCar {
    [SerializeField] float _maxSpeed = 20;
    [SerializeField] float _wheelForce = 1000;
    [SerializeField] float _tiltStrength = 50;
    [SerializeField] float _maxTiltSpeed = 200;
    [SerializeField] bool _isMotorcycle;

    float boost = 1;
    int boostId;

    protected float wheelForce => _wheelForce;
    protected float tiltStrength => _tiltStrength;
    protected float maxTiltSpeed => _maxTiltSpeed;
    protected bool isMotorcycleOn => _isMotorcycle;
    /// <summary>The multiplier of the running boost, 1 without one.</summary>
    protected float calculatedBoost => boost;
    protected float calculatedMaxSpeed => _maxSpeed * boost;

    /// <summary>Multiplies the car's speed for this many seconds; a new boost replaces a running one.</summary>
    public void speedBoost(float multiplier, float durationSeconds) {
      boost = multiplier;
      var id = ++boostId;
      ASync.WithDelay(durationSeconds, () => { if (id == boostId) boost = 1; });
    }

    public override void resetState() {
      base.resetState();
      boost = 1;
      boostId++;
    }

    /// <summary>
    /// Turns the car by the player's tilt, no faster than maxTiltSpeed. A direction that is not
    /// allowed (the car already leans too far that way) gets no torque.
    /// </summary>
    protected static void handleTilt(
      float tilt, float tiltStrength, float maxTiltSpeed, Rigidbody2D body,
      bool allowPositiveTorque, bool allowNegativeTorque
    ) {
      var torque = tilt * tiltStrength;
      if (torque > 0 && (!allowPositiveTorque || body.angularVelocity >= maxTiltSpeed)) return;
      if (torque < 0 && (!allowNegativeTorque || body.angularVelocity <= -maxTiltSpeed)) return;
      if (torque != 0) body.AddTorque(torque);
    }
  }
}
