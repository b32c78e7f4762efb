/*
 * Sets up the pony game type by handing three factory lambdas to another init overload, which
 * builds the ads, screens and purchases parts. The parameters show their dependency order: the
 * screens factory receives the selected world and the finished ads part, and the purchases factory
 * receives the finished screens part. The ads part has no promotion and no extra banner screens.
 */
using System.Collections;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Code.Screens.Forwarded;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init
{
  public class MainControllerPony : MainController<AdsInitPart, ScreensInitPartPony, PurchasesInitPartPony> {
    public static IEnumerator init(MainControllerInitArgs args, DataForGameTypePony gameData) {
      // Each lambda below only captures args and gameData. Everything else comes from the parts
      // built earlier.
      return init(
        args.commonArgs,
        () => new AdsInitPart(
          new AdsInitPartArgs(
            args.offerwall,
            args.ads,
            args.analytics,
            args.gameConfigCommon,
            args.adsDisabled,
            ggPromotion: F.none_,
            welvinorApi: args.welvinorApi
          ),
          additionalShowBannerScreens: ImmutableHashSet<ScreensEnum>.Empty
        ),
        (selectedWorld, adsPart) => {
          // The cars button is shown, and the selected car starts as an empty reactive reference.
          var screensPartArgs = new ScreensInitPartArgs(
            args,
            gameData,
            selectedWorld,
            adsPart,
            gameConfig: NoGameSpecificConfig.instance,
            additionalArgsPrefab: F.none_,
            showCarsButton: true,
            allCars: args.commonArgs.modelsInitPart.allCars,
            leaderboardsAchievementsOpt: args.leaderboardsAchievementsOpt,
            welvinorApi: args.welvinorApi,
            selectedCar: RxRef.a<Option<CarsSkinModel>>(F.none_)
          );
          // Needs the ads part's rewarded ads, so this screen can only be built inside this
          // factory.
          var ponyCustomizeScreenInit = new PonyCustomizeScreen.Init(
            gameData.ponyScreenPrefab.clone(), 
            args.unlockedFeatures.unlockedAllWorlds,
            adsPart.rewardedAds,
            args.iab,
            args.analytics,
            args.dialogFactory
          );

          // Wraps the general screen arguments together with the pony customize screen setup.
          return new ScreensInitPartPony(screensPartArgs, ponyCustomizeScreenInit);
        },
        screensPart => new PurchasesInitPartPony(
          new PurchasesInitPartArgs(args, gameData.gameIAPs, screensPart), screensPart)
      );
    }

    /**
    * Overriding because we want to use default base constructors,
    * which static methods don't use.
    **/
    public MainControllerPony() { }
  }
}
