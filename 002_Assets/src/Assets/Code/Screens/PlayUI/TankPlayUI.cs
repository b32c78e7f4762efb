/*
 * Adds a tank module to the standard play UI. The nested Init runs the base setup first, then
 * creates the module's Init and registers it with the tracker.
 */
using Assets.Code.Cars.Projectiles;
using Assets.Code.Screens.PlayUI.Modules;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class TankPlayUI : StandardPlayUI {
    [SerializeField, NotNull] private TankPlayUIModule _tankPlayUiModule;
    public TankPlayUIModule tankPlayUiModule => _tankPlayUiModule;

    public class Init : StandardPlayUI.Init {
      public Init(
        TankPlayUI backing, StandardPlayUIParameters parameters, CarProjectileBinding projectileBinding,
        PlayScreen.EnableMovementControls enableMovementControlsFn
      ) : base(backing, parameters) {
        // The actions-active flag is read once, here, and the module gets it as a plain value.
        tracker.track(new TankPlayUIModule.Init(
          backing._tankPlayUiModule, parameters.baseParameters, projectileBinding, actionsActive.isEnabled(),
          enableMovementControlsFn
        ));
      }
    }
  }
}
