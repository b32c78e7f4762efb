/*
 * Sets up a play-screen UI that adds a seeking-projectile module to the standard play UI. Init
 * runs the standard setup through the base constructor first. It then builds the module's init
 * from the serialized module component and the supplied camera, car, target area, shooting flag
 * and movement-control callback, and passes it to the inherited tracker.
 */
using System.Runtime.CompilerServices;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using Assets.Code.Screens.PlayUI.Modules;
using com.beltelor.TLPLib.Extensions;
using DG.Tweening;
using UnityEngine.Events;

namespace Assets.Code.Screens.PlayUI {
  public class SeekingProjectilePlayUI : StandardPlayUI {
    /// <summary>
    /// Assigned in the editor. Init reads it from the backing instance, so it must be set before
    /// Init is constructed.
    /// </summary>
    [SerializeField, NotNull] private SeekingProjectileUIModule seekingProjectileUiModule;

    public class Init : StandardPlayUI.Init {
      public Init(
        SeekingProjectilePlayUI backing,
        CarSeekingProjectileBinding carSeekingProjectileBinding,
        StandardPlayUIParameters parameters,
        Camera mainCamera,
        Val<bool> canShoot,
        Transform nonSeekingDirection,
        Rigidbody2D collidertargetArea,
        BaseCar car,
        PlayScreen.EnableMovementControls enableMovementControlsFn
      ) : base(backing, parameters) {
        // actionsActive.isEnabled() is read only after the base constructor has run, and its
        // result is handed to the module along with canShoot.
        tracker.track(
          new SeekingProjectileUIModule.Init(backing.seekingProjectileUiModule,
                                             carSeekingProjectileBinding,
                                             parameters,
                                             mainCamera,
                                             actionsActive.isEnabled(),
                                             canShoot,
                                             nonSeekingDirection,
                                             collidertargetArea,
                                             car,
                                             enableMovementControlsFn)
        );
      }
    }
  }
}
