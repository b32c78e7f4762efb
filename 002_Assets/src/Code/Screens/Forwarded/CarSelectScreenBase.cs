/*
 * Declares the car-select screen in two layers: a behaviour whose createScreen builds a screen
 * instance from the world, config, ads, analytics and input sources, and the abstract instance it
 * returns. The instance mirrors its active state into the enabled flag and publishes chosen skins
 * through carClick. Its subscriptions belong to a tracker that is disposed when the world-bound
 * screen is torn down.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Code.Screens.Forwarded {
  public abstract class CarSelectScreenBase : ScreenBehaviour {
    public abstract Init createScreen(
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
    );

    public abstract class Init : DefaultScreen, GameUsableScreen, ScreensBinding.IWorldBoundedScreen {
      protected readonly DisposableTracker tracker = new DisposableTracker();
      
      /// <summary>
      /// Starts false, turns true on entering and false on disabling, so subclasses can bind to
      /// whether the screen is active.
      /// </summary>
      protected readonly IRxRef<bool> enabled = RxRef.a(false);
      protected readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();
      private readonly CarSelectScreenBase backing;
      public IObservable<CarsSkinModel> carClick => _carClick;
      public void disposeWorldBoundedScreen() => tracker.Dispose();

      public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }

      protected Init(CarSelectScreenBase backing, ScreensEnum screenType = ScreensEnum.CarSelect) : base(screenType) {
        this.backing = backing;
      }

      public override void onEnter() {
        base.onEnter();
        enabled.value = true;
      }

      public override void disable() {
        // Cleared before base.disable, so subscribers see the screen as inactive before the base
        // teardown runs.
        enabled.value = false;
        base.disable();
      }

      public void Dispose() {
        
      }
    }
  }
}
