/*
 * Builds the pony variant of the car-select screen, and createScreen passes only the world, camera
 * and mouse on to a paged Init. That Init takes the carousel's existing children as pages, one per
 * pony, up to whichever count is smaller. It registers those pages with the carousel, sets the
 * page count, and wires each page's click to push its pony through carClick.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using System.Linq;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Code.Screens.Forwarded {
  public class CarSelectScreenPony : CarSelectScreenPaged {
    public override CarSelectScreenBase.Init createScreen(
      WorldModel world,
      IGameSpecificConfig config,
      RewardedAds ads,
      LORVARELAnalytics analytics,
      Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt,
      Camera canvasCamera,
      IRxVal<ScreenPosition> mouse,
      Option<GreedyGamePromotion.Init> ggPromotion,
      IRxVal<bool> inAppPurchasesEnabled,
      CarMaterialFactory carMaterialFactory,
      IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      return new Init(this, world, canvasCamera, mouse);
    }
    private class Init : CarSelectScreenPaged.Init {
      private readonly CarSelectScreenPony backing;
      public override GameObject gameObject => backing.gameObject;
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      public Init(
        CarSelectScreenPony backing, WorldModel world,
        Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(backing, canvasCamera, mouse) {
        this.backing = backing;
        // The carousel's pages, laid out in the screen, show the world's ponies in order: a click
        // on a page chooses its pony.
        var cars = world.carsSkinModels.value;
        // Min guards both ways. With 5 ponies and 3 children, the pages are children 0 to 2 and
        // ponies 3 and 4 get no page. With 3 ponies and 5 children, children 3 and 4 stay unused,
        // so cars[i] below stays in range.
        var pages = Enumerable.Range(0, Mathf.Min(cars.Length, carousel.transform.childCount))
          .Select(i => carousel.transform.GetChild(i).gameObject).ToArray();
        carousel.editElements(elements => elements.AddRange(pages.Select(p => (CarouselGameObject) p)), false);
        pageCount.value = pages.Length;
        for (var i = 0; i < pages.Length; i++) {
          var car = cars[i];
          pages[i].uiClick().subscribe(tracker, _ => _carClick.push(car));
        }
      }
    }
  }
}
