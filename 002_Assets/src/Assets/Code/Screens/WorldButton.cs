using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// A world on the world select screen: its number and name, a car of the world, a lock while it
  /// is closed and a tick once all its levels are done.
  /// </summary>
  public class WorldButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    [SerializeField, NotNull] Text _number, _name;
    [SerializeField, NotNull] GameObject _locked, _completed;
    [SerializeField] CarSpritesDisplay _car;

    public class Init {
      readonly WorldButton backing;
      readonly WorldModel world;

      public IObservable<Unit> onClick => backing._clickForwarder.onClick;

      public Init(WorldButton backing, WorldModel world, int number, CarMaterialFactory carMaterialFactory) {
        this.backing = backing;
        this.world = world;
        backing._number.text = number.ToString();
        backing._name.text = world.name;
        if (backing._car) {
          foreach (var car in F.opt(world.carsSkinModels.value.FirstOrDefault()))
            backing._car.setCarWithCurrentParts(car, carMaterialFactory);
        }
        world.isUnlocked.subscribe(backing.gameObject, _ => refreshGameObjects());
        world.worldIsCompleted.subscribe(backing.gameObject, _ => refreshGameObjects());
      }

      /// <summary>Shows the world's state as it is now.</summary>
      public void refreshGameObjects() {
        backing._locked.SetActive(!world.isUnlocked.value);
        backing._completed.SetActive(world.worldIsCompleted.value);
      }

      /// <summary>A looping bounce that draws the eye to a world.</summary>
      public static Tweener createWorldBounceAnimation(Transform element) =>
        element.DOScale(1.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
  }
}
