/*
 * Shows a world's playable cars in a paged carousel, with each page a pooled grid of pooled car
 * buttons and, when an unlockable car exists, one more trailing page holding the car-unlock
 * binding. Init wires the arrows, swipes, pagination and darkened background once. Each onEnter
 * rebuilds the pages through initPages, which computes the car list, adds one button per car,
 * commits the elements to the carousel and picks a starting page. Clicking a button on the active
 * page selects that car, stores its id and pushes it to _carClick. A car unlocked while the screen
 * is open is appended, scrolled to and scaled in under the darkened background, and
 * turnOffControls blocks input until that finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using Assets.Code.Utils;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.animations;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using AdvancedInspector;
using Assets.modules.legacy_block_bar;
using Assets.modules.screen_controller;
using DG.Tweening;
using com.beltelor.TLPLib.Components.Swiping;
using com.beltelor.TLPLib.dispose;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ScreenPosition = com.beltelor.TLPLib.Data.ScreenPosition;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// Serialized prefabs and scene references for the car select screen; all behaviour lives in the
  /// nested Init, which createScreen builds.
  /// </summary>
  public class CarSelectScreen : CarSelectScreenPaged {
    const string GROUP_DARKEN_BACKGROUND = "Darken Background";

    [SerializeField, NotNull, FormerlySerializedAs("grid")] GameObject gridPrefab;
    [SerializeField, NotNull, FormerlySerializedAs("button")] CarButton buttonPrefab;
    [SerializeField, NotNull] UIClickForwarder nextButton;
    [SerializeField, NotNull] UIClickForwarder prevButton;
    [SerializeField, NotNull] BlockBarLegacy pagination;
    [SerializeField, NotNull] CarUnlockBinding carUnlockPrefab;
    [SerializeField, NotNull] ParticleSystem carGreenTextParticlePrefab;
    [SerializeField, NotNull] ParticleSystem carScaleOutParticlePrefab;
    [SerializeField, NotNull, Group(GROUP_DARKEN_BACKGROUND)] Image darkenBackground;
    [SerializeField, Group(GROUP_DARKEN_BACKGROUND)] float darkenBackgroundTweenDurationS;
    [SerializeField, Group(GROUP_DARKEN_BACKGROUND)] Ease darkenBackgroundEase;
    [SerializeField, Group(GROUP_DARKEN_BACKGROUND)] Ease lightenBackgroundEase;
    [SerializeField, NotNull, Group(GROUP_DARKEN_BACKGROUND)] Canvas darkenBackgroundCanvas;
    [SerializeField, NotNull] Canvas leftArrow;
    [SerializeField, NotNull] Canvas rightArrow;
    [SerializeField, NotNull] SwipeMonoBehaviour swipe;

    /// <summary>
    /// A page with one item gets buttons at double scale and any other page size uses unit scale;
    /// for example, itemsPerPage 1 gives (2,2,2) and 6 gives (1,1,1). Both the initial layout and
    /// the unlock scale-in tween use this value.
    /// </summary>
    static Vector3 carButtonSize(int itemsPerPage) {
      return Vector3.one * (itemsPerPage == 1 ? 2 : 1);
    }

    /// <summary>
    /// Casts the generic config to FKRsGameConfig and requires the unlocks controller to be
    /// present, throwing otherwise, then forces its lazy value.
    /// </summary>
    public override CarSelectScreenBase.Init createScreen(
      WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics, Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, 
      Camera canvasCamera, IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled,
      CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      return new Init(
        this, world, (FKRsGameConfig)config, ads, analytics, carUnlocksControllerOpt.getOrThrow($"{nameof(carUnlocksControllerOpt)} needs to be some for {nameof(CarSelectScreen)}. Yay shitty design!").strict,
        canvasCamera, mouse, ggPromotion, inAppPurchasesEnabled, carMaterialFactory
      );
    }
    /// <summary>
    /// Lays cars out into pooled grids and buttons in insertion order, so buttons[i] always belongs
    /// to the i-th car added since the last resetState.
    /// </summary>
    private class PageInstantiator {
      readonly int itemsPerPage;
      readonly GameObjectPool<GameObject> gridPool;
      readonly GameObjectPool<CarButton> buttonPool;
      readonly Transform gridParent;
      readonly Action<int> buttonClicked;
      readonly WorldCarUnlocksController carUnlocksData;
      readonly CarMaterialFactory carMaterialFactory;
      /// <summary>
      /// Count of buttons added since the last reset; it decides when a new grid is needed and
      /// which index a click reports.
      /// </summary>
      int currentIndex;
      GameObject currentGrid;
      readonly List<CarouselGameObject> grids = new List<CarouselGameObject>();
      /// <summary>
      /// Each button is paired with its click subscription so both can be undone together in
      /// resetState.
      /// </summary>
      public readonly List<Tpl<CarButton, IDisposable>> buttons = new List<Tpl<CarButton, IDisposable>>();

      public PageInstantiator(
        int itemsPerPage,
        GameObjectPool<GameObject> gridPool, GameObjectPool<CarButton> buttonPool, Transform gridParent, 
        Action<int> buttonClicked, 
        WorldCarUnlocksController carUnlocksData, CarMaterialFactory carMaterialFactory
      ) {
        this.itemsPerPage = itemsPerPage;
        this.gridPool = gridPool;
        this.buttonPool = buttonPool;
        this.gridParent = gridParent;
        this.buttonClicked = buttonClicked;
        this.carUnlocksData = carUnlocksData;
        this.carMaterialFactory = carMaterialFactory;
      }

      /// <summary>
      /// Disposes every click subscription, hides each car sprite and returns all buttons and grids
      /// to their pools, leaving the instantiator empty for the next round of addNewCar calls.
      /// </summary>
      public void resetState() {
        currentIndex = 0;
        foreach (var b in buttons) {
          b._2.Dispose();
          b._1.showCarSprite.value = false;
          buttonPool.release(b._1);
        }
        foreach (var grid in grids) {
          gridPool.release(grid.gameObject);
        }
        grids.Clear();
        buttons.Clear();
      }

      /// <summary>
      /// Adds one button for the car to the current grid, borrowing a new grid first whenever the
      /// count is a multiple of itemsPerPage; with itemsPerPage 6, indices 0, 6 and 12 each start a
      /// grid.
      /// </summary>
      public CarButton addNewCar(CarsSkinModel car) {
        if (currentIndex % itemsPerPage == 0) {
          currentGrid = gridPool.borrow();
          // The cast throws if the pooled grid prefab is not a CarouselGameObject.
          grids.Add((CarouselGameObject) currentGrid);
          currentGrid.transform.SetParent(gridParent, false);
          currentGrid.SetActive(true);
        }

        var button = buttonPool.borrow();
        button.transform.localScale = carButtonSize(itemsPerPage);
        button.transform.SetParent(currentGrid.transform, false);
        // Copies the index so each click handler reports the index this button had at creation,
        // not the later value of currentIndex.
        var indexClosure = currentIndex;
        var ss = button.gameObject.uiClick().subscribe(NoOpDisposableTracker.instance, _ => buttonClicked(indexClosure));
        button.setCarWithCurrentParts(car, carMaterialFactory);
        buttons.Add(F.t(button, (IDisposable)ss));
        currentIndex++;
        return button;
      }

      /// <summary>
      /// Replaces the carousel's elements with the grids in order and, only when an unlockable car
      /// exists, appends the unlock binding as the last element, so the element count equals the
      /// grid count plus zero or one.
      /// </summary>
      public void getAllPagesForCarousel(Carousel carousel) {
        carousel.editElements(carouselObjects => {
          carouselObjects.Clear();
          var shouldShowCarUnlockBinding = carUnlocksData.currentUnlockableCar.isSome;
          var carUnlockBindingGameObject = carUnlocksData.carUnlockBinding.backing.gameObject;
          // The binding is hidden when it is not added, so it does not stay visible outside the
          // carousel.
          carUnlockBindingGameObject.SetActive(shouldShowCarUnlockBinding);
          carouselObjects.AddRange(grids);
          if (shouldShowCarUnlockBinding) carouselObjects.Add(carUnlockBindingGameObject);
        }, false);
      }
    }

    public class Init : CarSelectScreenPaged.Init, IScreenWithCoinsView {
      readonly CarSelectScreen backing;
      readonly WorldModel world;
      readonly FKRsGameConfig config;
      readonly int itemsPerPage;
      readonly PrefVal<string> lastUniqueId;
      readonly PageInstantiator pageInstantiator;
      readonly Observable<Unit> onDarkenFadeOut;
      
      /// <summary>
      /// True while an unlock or darkening animation runs; arrow clicks, swipes, button clicks and
      /// the back key are all blocked by it.
      /// </summary>
      readonly IRxRef<bool> turnOffControls = RxRef.a(false);
      /// <summary>
      /// Requests the darkened background on its own, alongside the unlock controller's
      /// isUnlockAnimating flag.
      /// </summary>
      readonly IRxRef<bool> darkenBackgroundActive = RxRef.a(false);
      public readonly WorldCarUnlocksController carUnlocksData;
      /// <summary>
      /// The cars shown, in the same order as pageInstantiator.buttons, which buttonClicked and
      /// refreshVisibleCars index by position.
      /// </summary>
      ImmutableArray<CarsSkinModel> cars;
      // This bool should be part of the CarouselScreenController and then each screen will store the info, but for now it's here.
      bool whenLeavingScreenWasOnCarUnlockPage;

      /// <summary>
      /// Mirror of !turnOffControls, read by the swipe filter.
      /// </summary>
      bool movementEnabled;

      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);

      public override GameObject gameObject => backing.gameObject;

      /// <summary>
      /// This screen shows the coins view and hides the experience and premium currency views, as
      /// constant values.
      /// </summary>
      public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);

      public IRxVal<bool> expViewEnabled => RxVal.cached(false);

      public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);

      BlockBarLegacy pagination => backing.pagination;

      public Init(
        CarSelectScreen backing, WorldModel world, FKRsGameConfig config, RewardedAds ads, LORVARELAnalytics analytics, CarUnlocksController carUnlocksController,
        Camera canvasCamera, IRxVal<ScreenPosition> mouse, 
        Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled,
        CarMaterialFactory carMaterialFactory
      ) : base(backing, canvasCamera, mouse, ScreensEnum.CarSelect) {
        this.backing = backing;
        this.world = world;
        this.config = config;
        // The overlay starts hidden and fully transparent so the first darken tween fades in from
        // nothing.
        backing.darkenBackground.gameObject.SetActive(false);
        backing.darkenBackground.color = backing.darkenBackground.color.withAlpha(0);
        itemsPerPage = config.carSelectCfg.itemsPerPage.toIntClamped();
        // Last selected car id, stored per world binding prefix, empty until the player selects a
        // car.
        lastUniqueId = PrefVal.player.str($"lastCarSku|{world.binding.prefix}", "");
        var buttonPool = GameObjectPool.a(GameObjectPool.Init<CarButton>.withReparenting(
            "Car button pool", () => Object.Instantiate(backing.buttonPrefab),
            parent: backing.transform
          ));
        var gridPool = GameObjectPool.a(
          GameObjectPool.Init<GameObject>.withReparenting(
            "Grid pool", () => Object.Instantiate(backing.gridPrefab),
            parent: backing.transform
          )
        );
        // Optional id of the car to unlock, persisted per world name and handed to the unlock
        // controller.
        var carToUnlockForWorldPrefVal = PrefVal.player.custom(
          $"carToUnlockForWorld|{world.name}", F.none<string>(), SerializedRW.opt(SerializedRW.str)
        );
        var binding = Object.Instantiate(backing.carUnlockPrefab, carousel.transform, false);
        carUnlocksData = new WorldCarUnlocksController(
          world.carsSkinModelsWithoutDefaultCars.ToImmutableArray(),
          carToUnlockForWorldPrefVal, binding,
          ads, this.analyticsScreenName(), unlockedNewCar, analytics, carUnlocksController,
          ggPromotion
          .flatMap((GreedyGamePromotion.Init promo) => {
            var maybePromoData = promo.promoCarDataOpt;
            return maybePromoData.map((GreedyGamePromotion.PromoCarData data) => new GreedyGameCarSelectData(data, backing.transform));
          }), 
          inAppPurchasesEnabled, carMaterialFactory
        );
        track(carUnlocksData);
        pageInstantiator = new PageInstantiator(
          itemsPerPage, gridPool, buttonPool, carousel.transform, 
          buttonClicked, carUnlocksData, carMaterialFactory
        );

        backing.prevButton.onClick.subscribe(tracker, _ => {
          if(!turnOffControls.value) carousel.prevPage();
        });
        backing.nextButton.onClick.subscribe(tracker, _ => {
          if(!turnOffControls.value) carousel.nextPage();
        });
        backing.pagination.click.subscribe(tracker, number => {
          // Pagination numbers start at 1 while carousel pages start at 0; unlike the arrows, this
          // path is not gated by turnOffControls.
          carousel.setPageAnimated(number - 1);
        });
        
        carousel.page.subscribe(tracker, index => {
          // Keeps the 1-based pagination highlight in sync and refreshes which car sprites are
          // shown.
          backing.pagination.activeActions = index + 1;
          onPageChange(index);
        });

        turnOffControls.subscribe(tracker, animating => {
          movementEnabled = !animating;
        });

        var darkenFadeOut = new Subject<Unit>();
        onDarkenFadeOut = darkenFadeOut;

        // Darkens while either the screen requests it or the unlock controller is animating; both
        // must be false before the fade back starts.
        darkenBackgroundActive.zip(carUnlocksData.isUnlockAnimating, F.or2).subscribe(tracker, active => {
          if (active) {
            backing.darkenBackground.gameObject.SetActive(true);
            turnOffControls.value = true;
            // The darken tween is tracked so it is killed with the screen's tracker; arrows drop
            // to sorting order 0 below the overlay.
            tracker.track(backing.darkenBackground.DOColor(Color.black.withAlpha(0.7f), backing.darkenBackgroundTweenDurationS).SetEase(backing.darkenBackgroundEase).toDisposable());
            backing.leftArrow.sortingOrder = backing.rightArrow.sortingOrder = 0;
          }
          else if(backing.darkenBackground.gameObject.activeInHierarchy) {
            tracker.track(backing.darkenBackground
            .DOColor(Color.black.withAlpha(0), backing.darkenBackgroundTweenDurationS)
            .SetEase(backing.lightenBackgroundEase)
            .OnComplete(() => {
              // Controls come back only once the fade has completed, then the overlay hides, the
              // arrows return to order 2 and onDarkenFadeOut fires for any waiting restore step.
              turnOffControls.value = false;
              backing.darkenBackground.gameObject.SetActive(false);
              backing.leftArrow.sortingOrder = backing.rightArrow.sortingOrder = 2;
              darkenFadeOut.push(F.unit);
            }).toDisposable());
          }
        });
        // The overlay canvas starts behind at order 1; unlockedNewCar raises it to 200 and
        // restores it after the fade.
        darkenBackgroundCanvasChangeSortingOrder(false);
        
        // Unity object truth test; when pagination is unassigned the arrow and pagination updates
        // below are skipped.
        if (pagination) {
          pageCount.subscribe(tracker, count => {
            // With fewer than two pages the arrows are disabled, and the pagination bar is hidden
            // for fewer than two or more than ten pages.
            if (count < 2) {
              backing.leftArrow.enabled = false;
              backing.rightArrow.enabled = false;
            }
            pagination.maxActions = (uint)count;
            if (count > 10 || count < 2) {
              pagination.gameObject.SetActive(false);
            }
          });
        }

        // Swipes are dropped while controls are off.
        backing.swipe.swipe.filter(_ => movementEnabled).subscribe(tracker, carousel.handleCarouselSwipe);
      }

      void darkenBackgroundCanvasChangeSortingOrder(bool setToFront) {
        backing.darkenBackgroundCanvas.sortingOrder = setToFront ? 200 : 1;
      }

      void onPageChange(int page) {
        refreshVisibleCars(page);
      }

      /// <summary>
      /// Called by the unlock controller with the newly unlocked car. The car and its button are
      /// appended, the button is raised above the darkened overlay, the carousel jumps to its last
      /// element and animates to the car's page, and the paused scale-in tween plays only after
      /// that movement ends. When the tween completes it releases the darken request. After the
      /// fade-out event, the button's layers and sorting orders are restored from the values saved
      /// here.
      /// </summary>
      void unlockedNewCar(CarsSkinModel newCar) {
        cars = cars.Add(newCar);
        var button = pageInstantiator.addNewCar(newCar);
        button.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SortingLayers.Foreground, 300);

        // These tweens will not be stopped if you leave the screen mid-way. Not handling this case for now
        var fadeOutParticles = Object.Instantiate(backing.carScaleOutParticlePrefab, button.transform, false);

        button.buttonCanvas.overrideSorting = true;

        // Saves the original sorting values so the onDarkenFadeOut handler can put them back
        // exactly.
        var greenTextSortingOrderPrev = button.greenTextCanvas.sortingOrder;
        var buttonSortingOrderPrev = button.buttonCanvas.sortingOrder;
        
        var greenTextSortingLayerPrev = button.greenTextCanvas.sortingLayerID;
        var buttonSortingLayerPrev = button.buttonCanvas.sortingLayerID;

        button.buttonCanvas.sortingLayerID = (int)SortingLayers.Foreground;
        button.greenTextCanvas.sortingLayerID = (int)SortingLayers.Foreground;
        button.greenTextCanvas.sortingOrder = 400;
        button.buttonCanvas.sortingOrder = 202;

        button.showCarSprite.value = true;

        // commitCarouselPages needs to be called here before animating the new car into place
        // because the Car sprites are loaded from streaming
        var pageCount = commitCarouselPages();

        // Starts the darken fade and, through turnOffControls, blocks input until the whole
        // sequence ends.
        darkenBackgroundActive.value = true;

        // The idle scaling component, if present, is turned off so it does not fight the scale-in
        // tween, and it is turned back on when the tween completes.
        var animation = button.gameObject.GetComponentSafe<SinusoidScale>();
        foreach (var x in animation) {
          x.enabled = false;
        }
        var newButtonTrans = button.gameObject.transform;
        newButtonTrans.localScale = Vector3.zero;
        
        // The tween is created paused so it can wait for the carousel movement below.
        var tween = newButtonTrans
        .DOScale(carButtonSize(itemsPerPage), 1)
        .OnComplete(() => {
          foreach (var x in animation) {
            x.enabled = true;
          }
          // Releases this screen's darken request; the fade back starts once isUnlockAnimating is
          // also false.
          darkenBackgroundActive.value = false;

          var particleDesiredParent = button.greenTextBackground.transform;
          var particlesToUse = Object.Instantiate(backing.carGreenTextParticlePrefab, particleDesiredParent, false);
          particlesToUse.transform.localPosition = Vector3.zero;
          // Not sure why, but I've had to add a bit of extra Duration in the Destroy method not to cut off the particles
          Object.Destroy(particlesToUse.gameObject, particlesToUse.main.duration + 5f);

          // Restores sorting only after the background has fully lightened, so the button stays
          // above the overlay during the fade.
          onDarkenFadeOut.subscribeForOneEvent(tracker, _ => {
            darkenBackgroundCanvasChangeSortingOrder(false);
            button.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SortingLayers.Car, 0);

            button.buttonCanvas.sortingLayerID = buttonSortingLayerPrev;
            button.greenTextCanvas.sortingLayerID = greenTextSortingLayerPrev;

            button.buttonCanvas.sortingOrder = buttonSortingOrderPrev;
            button.greenTextCanvas.sortingOrder = greenTextSortingOrderPrev;

            button.buttonCanvas.overrideSorting = false;
            Object.Destroy(fadeOutParticles.gameObject);
          });
        })
        .Pause();
        // pageCount is the element count returned above, so this jumps to the last element, the
        // unlock page when it exists, before animating to the new car's page.
        carousel.setPageInstantly(pageCount - 1);
        var carUniqueIdToIndex = this.carUniqueIdToIndex(newCar.binding.uniqueIdentifier);
        // The car was just added, so the lookup should find it; the fallback index is the page
        // count.
        var index = carUniqueIdToIndex.getOrElse(pageCount);
        var movePage = indexToPage(index);
        carousel.setPageAnimated(movePage);
        darkenBackgroundCanvasChangeSortingOrder(true);
        turnOffControls.value = true;  
        // If the carousel is already at the target page, the tween and particles start at once
        // instead of waiting for movementComplete.
        if (carousel.isMoving) {
          carousel.movementComplete.subscribeForOneEvent(tracker, _ => {
            tween.Play();
            fadeOutParticles.Play();
          });
        } else {
          tween.Play();
          fadeOutParticles.Play();
        }
      }

      void track(IDisposable sub) => tracker.track(sub);

      /// <summary>
      /// Only the active page and its two neighbours show car sprites, and only active-page buttons
      /// get high priority; with 4 pages and active page 2, pages 1, 2 and 3 are shown, and page
      /// 3's next wraps to 4 mod 4 = 0.
      /// </summary>
      void refreshVisibleCars(int activePage) {
        var next = MathUtils.modPositive(activePage + 1, pageCount.value);
        var prev = MathUtils.modPositive(activePage - 1, pageCount.value);
        for (var i = 0; i < pageInstantiator.buttons.Count; i++) {
          var btn = pageInstantiator.buttons[i];
          var pageOfButton = indexToPage(i);
          var shouldBeVisible = pageOfButton == activePage || pageOfButton == next || pageOfButton == prev;
          btn._1.highPriority.value = pageOfButton == activePage;
          btn._1.showCarSprite.value = shouldBeVisible;
        }
      }

      /// <summary>
      /// The unlock page's car sprite is shown on entry and hidden again in onLeave.
      /// </summary>
      public override void onEnter() {
        base.onEnter();
        carUnlocksData.carUnlockBinding.nextUnlockableCar.showCarSprite.value = true;
        initPages();
      }

      /// <summary>
      /// Returns buttons and grids to their pools and remembers whether the carousel was on its
      /// last element so initPages can return there.
      /// </summary>
      public override void onLeave() {
        pageInstantiator.resetState();
        foreach (var btn in pageInstantiator.buttons) {
          btn._1.showCarSprite.value = false;
        }

        // The last element is the unlock binding whenever one was added in getAllPagesForCarousel.
        whenLeavingScreenWasOnCarUnlockPage = carousel.page.value == carousel.elementsCount - 1;
        
        carUnlocksData.carUnlockBinding.nextUnlockableCar.showCarSprite.value = false;
        base.onLeave();
      }

      /// <summary>
      /// Rebuilds the carousel from scratch: resets the pools, recomputes the playable car list,
      /// applies the spacing and scale config, adds every button, commits the elements and chooses
      /// the page.
      /// </summary>
      void initPages() {
        pageInstantiator.resetState();
        cars = getPlayableCarList(lastUniqueId.value);

        carousel.SpaceBetweenSelectedAndAdjacentPages = config.carSelectCfg.spaceBetweenSelectedAndAdjacentPages;
        carousel.SpaceBetweenOtherPages = config.carSelectCfg.spaceBetweenOtherPages;
        carousel.SelectedPageItemsScale = config.carSelectCfg.selectedPageItemsScale;
        carousel.OtherPagesItemsScale = config.carSelectCfg.otherPagesItemsScale;
        carousel.AdjacentToSelectedPageItemsScale = config.carSelectCfg.adjacentToSelectedPageItemsScale;
        carousel.disableDistantElements = F.some(1300f);
        carousel.wrapCarouselAround = config.carSelectCfg.wrapCarouselAround;

        // Select either the current user's selected car, or if they have an unlockable car, display that one
        var index = carUniqueIdToIndex(lastUniqueId.value).getOrElse(carUnlocksData.currentUnlockableCar.isSome ? cars.Length - 1 : 0);
        var page = indexToPage(index);
        
        foreach (var car in cars) {
          pageInstantiator.addNewCar(car);
        }
        
        
        // Commits the elements before choosing a page, since the element count decides the clamp
        // below.
        var newPage = commitCarouselPages();

        if (whenLeavingScreenWasOnCarUnlockPage) {
          // newPage is one past the last element, so the clamp below turns it into the last
          // element, the unlock page.
          page = newPage;
        }
        // For example, a stored page of 3 with only 2 elements becomes page 1.
        page = Mathf.Clamp(page, 0, newPage - 1);
        carousel.setPageInstantly(page);
        onPageChange(carousel.page.value);
        if(carUnlocksData.shouldForceUnlock()) forceUnlock(carUnlocksData);        
      }

      /// <summary>
      /// Pushes the grids and optional unlock binding into the carousel, forces a layout update and
      /// publishes the element count through pageCount, which drives pagination and arrow
      /// visibility.
      /// </summary>
      int commitCarouselPages() {
        pageInstantiator.getAllPagesForCarousel(carousel);
        carousel.forceUpdate();
        pageCount.value = carousel.elementsCount;
        return carousel.elementsCount;
      }
      
      /** Returns true if this screen should prevent the back key from being handled at this level */
      public override bool handleBack() {
        // While controls are off the back key is always swallowed, so the player cannot leave
        // mid-animation.
        return turnOffControls.value || base.handleBack();
      }

      /// <summary>
      /// Darkens the screen, scrolls to the last element, which is the unlock page, and shows the
      /// finger hint until the first unlock click.
      /// </summary>
      void forceUnlock(WorldCarUnlocksController worldCarUnlocksData) {
        darkenBackgroundActive.value = true;
        worldCarUnlocksData.carUnlockBinding.setActiveFingerAnimations(true);
        // Resets the overlay alpha so the darken tween starts from transparent.
        backing.darkenBackground.color = Color.black.withAlpha(0);
        carousel.setPageAnimated(carousel.elementsCount - 1);
        worldCarUnlocksData.carUnlockBinding.unlockClicked.subscribeForOneEvent(tracker, _ => {
          worldCarUnlocksData.carUnlockBinding.setActiveFingerAnimations(false);
        });
      }

      /// <summary>
      /// Keeps cars that are unlocked or fall within the world's first unlockedCarCount; with
      /// itemsPerPage 4 and 10 playable cars the last page is 9 / 4 = 2, so a last-used car at
      /// index 5 (page 1) takes the removeAt branch, and one at index 9 does not.
      /// </summary>
      ImmutableArray<CarsSkinModel> getPlayableCarList(string lastUsedCarUniqueId) {
        var playableCars = world.carsSkinModels.Where((model, idx) =>
          model.isUnlocked.value || idx < world.binding.unlockedCarCount
        ).ToArray();
        var x = playableCars.indexWhere(car => car.binding.uniqueIdentifier == lastUsedCarUniqueId);
        return x.fold(playableCars.createByMove(), idx => {
          var lastPageIndex = indexToPage(playableCars.Length - 1);
          if (indexToPage(idx) != lastPageIndex) {
            // Last car is unlockable(no page), so we can move current car to 
            // the last page, last page holds shadow car and is not unlockable.
            var car = playableCars[idx];
            playableCars.removeAt(idx, car);
          }    
          return playableCars.createByMove();
        });
      }
      Option<int> carUniqueIdToIndex(string uniqueId) => 
        cars.indexWhere(a => a.binding.uniqueIdentifier == uniqueId);

      /// <summary>
      /// Integer division; with 6 per page, index 13 is on page 2.
      /// </summary>
      int indexToPage(int index) => index / itemsPerPage;

      /// <summary>
      /// A click on a button outside the active page only scrolls there; a click on the active page
      /// selects the car.
      /// </summary>
      void buttonClicked(int index) {
        if (turnOffControls.value) return;
        var page = indexToPage(index);
        if (page != carousel.page.value) {
          carousel.setPageAnimated(page);
        } else{
          var car = cars[index];
          carSelected(car, pageInstantiator.buttons[index]._1);
        }
      }

      /// <summary>
      /// Resets the button's press scale, persists the choice and notifies subscribers of
      /// _carClick.
      /// </summary>
      void carSelected(CarsSkinModel car, CarButton button) {
        button.uiDownScale.pointerUp();
        saveLastCar(car);
        _carClick.push(car);
      }

      /// <summary>
      /// The stored id picks the starting page and list order the next time initPages runs.
      /// </summary>
      void saveLastCar(CarsSkinModel model)
      {
        lastUniqueId.value = model.binding.uniqueIdentifier;
      }
    }

    #region Models
    /// <summary>
    /// Promotion car data paired with the transform that hosts its overlay, with value equality
    /// over both fields.
    /// </summary>
    public struct GreedyGameCarSelectData : IEquatable<GreedyGameCarSelectData> {
      public readonly GreedyGamePromotion.PromoCarData promoCarData;
      public readonly Transform promoOverlayParent;

      public GreedyGameCarSelectData(GreedyGamePromotion.PromoCarData promoCarData, Transform promoOverlayParent) {
        this.promoCarData = promoCarData;
        this.promoOverlayParent = promoOverlayParent;
      }

      public override string ToString() =>
        $"GreedyGameCarSelectData(promoCarData: {promoCarData}, promoOverlayParent: {promoOverlayParent})";

      public override int GetHashCode() {
        unchecked {
          // Multiplies the first hash by 397 and XORs in the second, with a null parent
          // contributing 0.
          return (promoCarData.GetHashCode() * 397) ^ (promoOverlayParent == null ? 0 : promoOverlayParent.GetHashCode());
        }
      }

      public bool Equals(GreedyGameCarSelectData other) =>
        promoCarData.Equals(other.promoCarData) && ((object) promoOverlayParent).Equals(other.promoOverlayParent);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        // Null or any other type is unequal; a boxed struct of this type is compared field by
        // field.
        return obj is GreedyGameCarSelectData && Equals((GreedyGameCarSelectData) obj);
      }

      /// <summary>
      /// The operators delegate to Equals so they agree with the hash code.
      /// </summary>
      public static bool operator ==(GreedyGameCarSelectData left, GreedyGameCarSelectData right) => left.Equals(right);
      public static bool operator !=(GreedyGameCarSelectData left, GreedyGameCarSelectData right) => !left.Equals(right);
    }
    #endregion
  }
}
