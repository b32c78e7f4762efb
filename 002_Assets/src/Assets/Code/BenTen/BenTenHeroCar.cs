using Assets.Code.Cars;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.BenTen {
  /// <summary>
  /// The body that Ben and his heroes move in during a fight: it walks forward and back at the
  /// car's top speed and stands still while an attack plays. While it ignores the time scale (an
  /// ultimate that slows the world down) it keeps its own pace.
  /// </summary>
  public class BenTenHeroCar : BaseCarStandard {
    IRxVal<bool> currentlyAttacking = RxVal.cached(false);
    /// <summary>Whether Ben walks in it, rather than a hero he turned into.</summary>
    bool isBen;

    public bool ignoreTimescale { get; set; }

    public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber => F.none<ICarUsingLevelNumber>();

    public void init(bool isBen, IRxVal<bool> currentlyAttacking) {
      this.isBen = isBen;
      this.currentlyAttacking = currentlyAttacking;
      init(realPlayer: true);
    }

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
      driveModeForSounds = driveMode;
      var direction =
        driveMode == DriveMode.AccelerateForward || driveMode == DriveMode.AccelerateForwardWithPartialSpeed ? 1
        : driveMode == DriveMode.AccelerateBackward ? -1
        : 0;
      if (currentlyAttacking.value) direction = 0;
      // Against a slowed down world the velocity is raised so that the hero covers the same ground.
      var pace = ignoreTimescale && Time.timeScale > 0 ? 1 / Time.timeScale : 1;
      var velocity = body.velocity;
      velocity.x = direction * calculatedMaxSpeed * pace;
      body.velocity = velocity;
    }
  }
}
