using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Code.Screens.Forwarded {
  /// <summary>
  /// Paged car-selection screen with its own look; it takes only the camera and mouse from the
  /// services.
  /// </summary>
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
      // All other services are ignored by this screen.
      return new Init(this, canvasCamera, mouse);
    }
    private class Init : CarSelectScreenPaged.Init {
      private readonly CarSelectScreenPony backing;
      /// <summary>
      /// The screen's object is the object of this behaviour.
      /// </summary>
      public override GameObject gameObject => backing.gameObject;
      /// <summary>
      /// No coins view is shown on this screen.
      /// </summary>
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      public Init(
        CarSelectScreenPony backing,
        Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(backing, canvasCamera, mouse) {
        this.backing = backing;
      }
    }
  }
}
