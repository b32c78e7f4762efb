using System;
using Assets.Code.Cars;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using unity_setting_handles;

namespace Assets.Code.Transformers {
  /// <summary>
  /// Finds what the car aims at: the targetable object nearest to the car inside the target area,
  /// marked on the screen with the target image while the car can shoot. With nothing in the area
  /// the car aims at the non seeking direction's point.
  /// </summary>
  public class TargetSeeker<T> : IDisposable where T : Target {
    readonly DisposableTracker tracker = new DisposableTracker();
    readonly BaseCar car;
    readonly Image targetImage;
    readonly Camera mainCamera;
    readonly Val<bool> canShoot;
    readonly Transform nonSeekingDirection;
    readonly TargetAreaCollider<T> area;
    Option<T> current = F.none<T>();

    public TargetSeeker(
      BaseCar car, Image targetImage, Camera mainCamera, Val<bool> canShoot,
      Transform nonSeekingDirection, Rigidbody2D colliderTargetArea
    ) {
      this.car = car;
      this.targetImage = targetImage;
      this.mainCamera = mainCamera;
      this.canShoot = canShoot;
      this.nonSeekingDirection = nonSeekingDirection;
      area = new TargetAreaCollider<T>(tracker, colliderTargetArea, Tags.Targetable);
      targetImage.enabled = false;
    }

    /// <summary>Looks for the nearest target again and moves the mark onto it; called every frame.</summary>
    public void update() {
      current = area.closestTarget(car.body.transform.position);
      var marked = canShoot.value && current.isSome;
      targetImage.enabled = marked;
      if (!marked) return;
      // The mark is anchored at the target's place on the screen.
      Vector2 viewport = mainCamera.WorldToViewportPoint(current.get.transform.position);
      var rect = targetImage.rectTransform;
      rect.anchorMin = rect.anchorMax = viewport;
      rect.anchoredPosition = Vector2.zero;
    }

    public Either<T, Vector3> getTarget() {
      foreach (var target in current) if (target) return new Either<T, Vector3>(target);
      return new Either<T, Vector3>(nonSeekingDirection.position);
    }

    public void Dispose() {
      targetImage.enabled = false;
      tracker.Dispose();
    }
  }
}
