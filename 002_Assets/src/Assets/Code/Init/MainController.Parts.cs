using System;
using System.Collections;
using Assets.Code.Models;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// Main controller of a game type: builds its ads, screens and purchases parts, in that order,
  /// each from the ones before it.
  /// </summary>
  public class MainController<Ads, Screens, Purchases>
    where Ads : AdsInitPart
    where Screens : ScreensInitPart
    where Purchases : PurchasesInitPart
  {
    protected static IEnumerator init(
      MainControllerCommonArgs commonArgs,
      Fn<Ads> createAds,
      Fn<IRxRef<WorldModel>, Ads, Screens> createScreens,
      Fn<Screens, Purchases> createPurchases
    ) {
      var timing = commonArgs.timing;
      // The first world is selected until the player picks another.
      var selectedWorld = RxRef.a(commonArgs.modelsInitPart.wModels[0]);

      Ads ads;
      using (timing.frameScope("ads part")) {
        ads = createAds();
        ads.init();
      }
      yield return null;

      Screens screens;
      using (timing.frameScope("screens part")) {
        screens = createScreens(selectedWorld, ads);
        screens.init(
          commonArgs.canvasCamera, commonArgs.controllerMouseCursor, commonArgs.cmcInScreens,
          commonArgs.screenDataP, timing, commonArgs.subscriptionActive,
          RxRef.a(1f), commonArgs.lawSet
        );
      }
      yield return null;

      using (timing.frameScope("purchases part")) createPurchases(screens).init();
      yield return null;

      // The loader runs this once it is gone: then the start screen is shown.
      commonArgs.onInitializationFinishedP.complete(() => screens.sc.goToNextScreen(screens.screens.start));
    }
  }
}
