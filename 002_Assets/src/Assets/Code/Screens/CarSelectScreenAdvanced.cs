/*
 * Builds a paged car picker that shows one button per car skin model in the world, and fails at
 * construction if any model lacks an AdvancedCarBinding. A car's index in cars is also its
 * carousel page. Prev/next buttons and swipes move the carousel. Each page change runs refresh,
 * which clamps the index and then updates the arrows, the lock and star display, and four stat
 * sliders. The play and center buttons both call carSelected, which pushes the current skin to
 * _carClick only when that car is unlocked.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Swiping;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Code.Screens.Forwarded;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Unit = com.beltelor.TLPLib.Functional.Unit;

namespace Assets.Code.Screens
{
  public class CarSelectScreenAdvanced : CarSelectScreenPaged {
      [SerializeField] private CarSpritesDisplay button;
      
      [SerializeField] private UIClickForwarder nextButton;
      [SerializeField] private UIClickForwarder prevButton;
      [SerializeField] private UIClickForwarder centerButton;
      [SerializeField] private GameObject playButton;
      [SerializeField] private GameObject locked;
      [SerializeField] private Text requiredStars;
      [SerializeField] private Slider stat1;
      [SerializeField] private Slider stat2;
      [SerializeField] private Slider stat3;
      [SerializeField] private Slider stat4;
      [SerializeField, NotNull] private SwipeMonoBehaviour swipe;


      /// <summary>
      /// Only the screen itself, the world, the canvas camera, the mouse and the material factory
      /// are passed to Init.
      /// </summary>
      public override CarSelectScreenBase.Init createScreen(WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics, Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar) {
        return new Init(this, world, canvasCamera, mouse, carMaterialFactory);
      }

      private class Init : CarSelectScreenPaged.Init {
        private readonly CarSelectScreenAdvanced backing;
        private readonly WorldModel world;
        /// <summary>
        /// Pairs each skin with its binding, already cast, in the order of world.carsSkinModels.
        /// </summary>
        private readonly ImmutableArray<Tpl<CarsSkinModel, AdvancedCarBinding>> cars;


        private int itemCount => cars.Length;

        public override GameObject gameObject {
          get { return backing.gameObject; }
        }

        public override Option<IScreenWithCoinsView> asScreenWithCoinsView {
          get { return F.none_; }
        }

        public Init(CarSelectScreenAdvanced backing, WorldModel world, Camera canvasCamera, IRxVal<ScreenPosition> mouse, CarMaterialFactory carMaterialFactory) : base(backing, canvasCamera, mouse, ScreensEnum.CarSelect) {
          this.backing = backing;
          this.world = world;
          // The first model whose binding is not an AdvancedCarBinding throws, so the screen
          // cannot be built at all.
          cars = world.carsSkinModels.value.map(model => {
            if (!(model.binding is AdvancedCarBinding)) {
              throw new Exception($"Car {model.binding.name} should be {nameof(AdvancedCarBinding)}");
            }

            return F.t(model, (AdvancedCarBinding) model.binding);
          });

          carousel.editElements(elements => {
            foreach (var tpl in cars) {
              // The serialized button is used as a template and cloned once per car.
              var carButton = Instantiate(backing.button);
              carButton.transform.SetParent(carousel.transform,false);
              // Each clone is moved to the front of the carousel's children, so in the hierarchy
              // the last car ends up first, while elements keeps the order of cars.
              carButton.transform.SetAsFirstSibling();
              carButton.setCarWithCurrentParts(tpl._1, carMaterialFactory, 30);
              carButton.showCarSprite.value = true;
              carButton.GetComponent<Image>().sprite = tpl._2.stats.buttonImage;

              elements.Add(carButton.gameObject);
            }
          });
          
          // The template is hidden only after cloning, so the clones are created from an active
          // template and only the copies stay visible.
          backing.button.gameObject.SetActive(false);

          backing.playButton.uiClick().subscribe(backing.gameObject, _ => carSelected());
          backing.centerButton.onClick.subscribe(backing.gameObject, _ => carSelected());
          backing.prevButton.onClick.subscribe(backing.gameObject, _ => carousel.prevPage());
          backing.nextButton.onClick.subscribe(backing.gameObject, _ => carousel.nextPage());

          // refresh runs on every page change, which keeps the page index and the displayed car's
          // details in step.
          carousel.page.subscribe(backing.gameObject, refresh);
          // There is one page per car, so page n shows cars[n].
          pageCount.value = itemCount;

          backing.swipe.swipe.subscribe(backing.gameObject, carousel.handleCarouselSwipe);
        }

        private void carSelected() {
          // The page value indexes cars directly. For a locked car nothing is pushed, so the tap
          // has no effect.
          var car = cars[carousel.page.value];
          var currentCarSkin = car._1;
          var carBinding = car._2;

          if (world.isCarUnlocked(carBinding)) {
            _carClick.push(currentCarSkin);
          }
        }

        private void refresh(int selectedIndex) {
          // Keeps the index inside cars. For example, with 5 cars and page 7 it becomes 4: prev is
          // shown and next is hidden.
          selectedIndex = Mathf.Clamp(selectedIndex, 0, itemCount - 1);

          backing.prevButton.gameObject.SetActive(selectedIndex > 0);
          backing.nextButton.gameObject.SetActive(selectedIndex < itemCount - 1);

          var currentCar = cars[selectedIndex]._2;
          var carUnlocked = world.isCarUnlocked(currentCar);
          backing.playButton.SetActive(carUnlocked);
          backing.locked.SetActive(!carUnlocked);
          backing.requiredStars.gameObject.SetActive(!carUnlocked);
          // Shows the player's total stars against the car's unlock cost, as "total/cost".
          backing.requiredStars.text = $"{world.totalStars.value.s()}/{currentCar.unlockStars.s()}";

          setSlider(backing.stat1, currentCar, st => st.acceleration);
          setSlider(backing.stat2, currentCar, st => st.maxSpeed);
          setSlider(backing.stat3, currentCar, st => st.tilt);
          setSlider(backing.stat4, currentCar, st => st.wheelsFriction);
        }

        /// <summary>
        /// Places the car's stat relative to all cars, mapped onto 0.1–1 so that the weakest car
        /// still shows some bar. For example, with min 2, max 6 and value 4, InverseLerp gives 0.5
        /// and the slider gets 0.55. If every car has the same value, InverseLerp returns 0 and the
        /// slider shows 0.1.
        /// </summary>
        private void setSlider(Slider slider, AdvancedCarBinding currentCar, Func<CarAdvancedStats, float> getParameter) {
          // The stats of all cars are gathered again on every call, four times per refresh.
          var stats = cars.Select(tpl => tpl._2.stats).ToList();
          var max = stats.Max(getParameter);
          var min = stats.Min(getParameter);
          var value = getParameter(currentCar.stats);
          slider.value = Mathf.Lerp(0.1f, 1f, Mathf.InverseLerp(min, max, value));
        }
      }
  }
}
