/*
 * Shows a car together with a preview of its weapon's next upgrade. It first waits until the car
 * sprites exist, then places a fresh copy of the upgrade prefab on the car. At most one preview
 * instance is kept, and each refresh or disposal destroys the previous one.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Weapons;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.SolvoNor {
  public class WeaponPreviewBinding : MonoBehaviour {
    [SerializeField] [NotNull] private Text weaponName;
    [SerializeField] [NotNull] private CarSpritesDisplay carSpritesDisplay;

    public class Init : System.IDisposable {
      private readonly WeaponPreviewBinding backing;
      private readonly CarMaterialFactory carMaterialFactory;
      private readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Holds the weapon preview currently shown, or none before the first refresh.
      /// </summary>
      private Option<WeaponUpgradeBinding> popupWeaponInstance = F.none_;

      public void Dispose() {
        tracker.Dispose();
        // The Unity bool check skips an instance that has already been destroyed elsewhere.
        foreach (var weapon in popupWeaponInstance) {
          if (weapon) {
            Object.Destroy(weapon.gameObject);
          }
        }
      }

      public Init(WeaponPreviewBinding backing, CarMaterialFactory carMaterialFactory) {
        this.backing = backing;
        this.carMaterialFactory = carMaterialFactory;
      }

      /// <summary>
      /// Each call tracks a new subscription. The preview is built only once carSprites holds a
      /// value, through the first value that collect(a =&gt; a) lets through.
      /// </summary>
      public void show(CarsSkinModel car, WeaponModel weaponModel, float scale = 30) {
        backing.carSpritesDisplay.showCarSprite.value = true;
        backing.carSpritesDisplay.setCarWithCurrentParts(car, carMaterialFactory, scale);
        tracker.track(
          backing.carSpritesDisplay.carSprites
            .collect(a => a)
            .toFuture()
            .onCompleteCancellable(
              carSprites => {
                popupWeaponInstance = refreshWeaponPreview(
                  popupWeaponInstance, weaponModel, weaponModel.getNextLevelUpgrade.prefab,
                  carSprites, backing.weaponName
                );
              }
            )
        );
      }

      /// <summary>
      /// Destroys the old instance before cloning the new one, so two previews never coexist.
      /// Returns the new instance, which the caller stores.
      /// </summary>
      private static Option<WeaponUpgradeBinding> refreshWeaponPreview(
        Option<WeaponUpgradeBinding> weaponInstance,
        WeaponModel model,
        WeaponUpgradeBinding prefab,
        CarSprites carSprites,
        Text title
      ) {
        foreach (var weapon in weaponInstance) {
          if (weapon) {
            Object.Destroy(weapon.gameObject);
          }
        }

        // The preview is attached to the weapon slot of the car sprites if they have one for this
        // weapon. Otherwise it is attached to the car sprites' own transform.
        var parent = carSprites.getWeaponPosition(model.data).getOrElse(carSprites.transform);
        var newWeapon = prefab.clone(parent: parent);
        // Every object in the clone is put on the UI layer.
        newWeapon.gameObject.doRecursively(a => a.gameObject.setLayerRecursively((int) Layers.UI));
        newWeapon.onActivateUI.invoke();
        title.text = model.data.label;

        return newWeapon.some();
      }
    }
  }
}
