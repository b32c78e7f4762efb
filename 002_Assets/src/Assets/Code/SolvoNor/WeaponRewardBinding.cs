/*
 * Controls a reward popup whose visibility follows a single reactive flag. The close button clears
 * the flag, and showPopup sets it before filling in the weapon preview. The preview's Init is
 * tracked by this tracker, so disposing the popup also destroys the preview instance.
 */
using System;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Weapons;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  [Serializable]
  public class WeaponRewardBinding : MonoBehaviour {
    [SerializeField] [NotNull] WeaponPreviewBinding weaponPreview;
    [SerializeField] [NotNull] private UIClickForwarder close;

    public class Init : System.IDisposable {
      private readonly DisposableTracker tracker;

      public void Dispose() {
        tracker.Dispose();
      }

      /// <summary>
      /// Its subscription below sets the popup object active or inactive whenever the value
      /// changes.
      /// </summary>
      private readonly IRxRef<bool> active;
      private readonly WeaponPreviewBinding.Init weaponPreview;

      public Init(
        WeaponRewardBinding backing,
        CarMaterialFactory carMaterialFactory
      ) {
        tracker = new DisposableTracker();
        active = RxRef.a(false);

        weaponPreview = new WeaponPreviewBinding.Init(backing.weaponPreview, carMaterialFactory).tap(a => tracker.track(a));
        backing.close.onClick.subscribe(tracker, _ => { active.value = false; });
        active.subscribe(tracker, backing.gameObject.SetActive);
      }

      public void showPopup(CarsSkinModel car, WeaponModel weaponModel) {
        active.value = true;
        weaponPreview.show(car, weaponModel);
      }

      /// <summary>
      /// Closes the popup and reports whether it was open. A back-press handler can use the result
      /// to tell if the press was consumed.
      /// </summary>
      public bool tryClose() {
        var wasActive = active.value;
        active.value = false;
        return wasActive;
      }
    }
  }
}
