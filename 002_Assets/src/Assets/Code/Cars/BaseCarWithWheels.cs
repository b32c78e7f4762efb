using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Assets.Code.Utils;

namespace Assets.Code.Cars {
  /// <summary>
  /// A standard car that rolls on wheels. It knows when its wheels last touched something, and
  /// that it lies on its roof when it is turned over.
  /// </summary>
  public abstract class BaseCarWithWheels : BaseCarStandard {
    /// <summary>After this many physics frames without a wheel touching anything, the car is in the air.</summary>
    const int FRAMES_IN_AIR = 3;

    [SerializeField, NotNull] Rigidbody2D _leftWheel;
    [SerializeField] Rigidbody2D[] _wheels = new Rigidbody2D[0];

    int _framesSinceLastWheelCollision;

    protected Rigidbody2D leftWheel => _leftWheel;
    /// <summary>The time a wheel last touched something.</summary>
    protected float lastWheelCollision { get; private set; }
    protected bool flippedOver { get; set; }
    public override int framesSinceLastWheelCollision => _framesSinceLastWheelCollision;
    protected override bool wheelsInAir => _framesSinceLastWheelCollision > FRAMES_IN_AIR;

    public override void init(bool realPlayer, com.beltelor.TLPLib.Functional.Option<CarInitData> carInitData = default) {
      foreach (var wheel in _wheels) {
        if (!wheel) continue;
        wheel.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(gameObject, _ => {
          _framesSinceLastWheelCollision = 0;
          lastWheelCollision = Time.time;
        });
      }
      onFixedUpdate.subscribe(gameObject, _ => {
        _framesSinceLastWheelCollision++;
        var angle = body.transform.eulerAngles.z;
        flippedOver = angle > 90f && angle < 270f;
      });
      base.init(realPlayer, carInitData);
    }

    public override void resetState() {
      base.resetState();
      _framesSinceLastWheelCollision = 0;
      lastWheelCollision = Time.time;
      flippedOver = false;
    }
  }
}
