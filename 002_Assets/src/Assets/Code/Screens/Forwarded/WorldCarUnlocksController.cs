using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.Models;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// The car of a world that the player unlocks next on the car select screen. The car is kept
  /// across sessions until it is unlocked; it can be unlocked once the cooldown of the car
  /// unlocks is over, and a rewarded video skips the cooldown.
  /// </summary>
  public class WorldCarUnlocksController : IDisposable {
    readonly ImmutableArray<CarsSkinModel> cars;
    readonly PrefVal<Option<string>> carToUnlockForWorld;
    readonly CarUnlocksController carUnlocksController;
    readonly LORVARELAnalytics analytics;
    readonly Act<CarsSkinModel> unlockedNewCar;
    readonly DisposableTracker tracker = new DisposableTracker();
    readonly IRxRef<Option<CarsSkinModel>> _currentUnlockableCar = RxRef.a(Option<CarsSkinModel>.None);
    readonly IRxRef<bool> _isUnlockAnimating = RxRef.a(false);

    public readonly CarUnlockBinding.Init carUnlockBinding;
    public Option<CarsSkinModel> currentUnlockableCar => _currentUnlockableCar.value;
    public IRxVal<bool> isUnlockAnimating => _isUnlockAnimating;
    /// <summary>The car unlocks' cooldown and price, which buying the unlock with coins skips.</summary>
    public CarUnlocksController controller => carUnlocksController;
    /// <summary>Clicks on the unlock's "unlock all" button: the purchase is made by the subscriber.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> unlockAllContent => carUnlockBinding.unlockAll.onClick;
    /// <summary>Clicks on the unlock's buy with coins button: the coins are spent by the subscriber.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> unlockCarWithCoins => carUnlockBinding.buyWithCoins.onClick;

    public WorldCarUnlocksController(
      ImmutableArray<CarsSkinModel> cars, PrefVal<Option<string>> carToUnlockForWorld,
      CarUnlockBinding binding, RewardedAds ads, string analyticsScreenName,
      Act<CarsSkinModel> unlockedNewCar, LORVARELAnalytics analytics,
      CarUnlocksController carUnlocksController,
      Option<CarSelectScreen.GreedyGameCarSelectData> ggData,
      IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory
    ) {
      this.cars = cars;
      this.carToUnlockForWorld = carToUnlockForWorld;
      this.carUnlocksController = carUnlocksController;
      this.analytics = analytics;
      this.unlockedNewCar = unlockedNewCar;
      refreshUnlockableCar();

      var placement = RewardedPlacements.UNLOCK_CAR_FROM_CAR_SELECT_SCREEN;
      carUnlockBinding = new CarUnlockBinding.Init(
        binding, _currentUnlockableCar,
        carUnlocksController.carAvailableAt.map(at => at.some()),
        ads.rewardedAdAvailable(placement).map(a => a == AdAvailability.Available),
        remaining => carUnlocksController.config.carUnlockPrice(remaining),
        ggData, carMaterialFactory
      );
      tracker.track(carUnlockBinding);

      carUnlockBinding.unlockClicked.subscribe(tracker, _ => unlock());
      carUnlockBinding.watchVideo.onClick.subscribe(tracker, _ => {
        foreach (var result in ads.showRewarded(analyticsScreenName, placement)) {
          result.videoWatched.onComplete(watched => {
            analytics.report(new AE_CarUnlockedByUser(
              watched, carUnlocksController.remainingUnlockTime.some(), 0, AE_UnlockedByUser.Method.RewardedAd,
              currentUnlockableCar.fold("", car => car.binding.title)
            ));
            if (watched) carUnlocksController.setTimerToZero();
          });
        }
      });
    }

    /// <summary>The saved car while it is still locked, else the first locked car of the world.</summary>
    void refreshUnlockableCar() {
      var saved = carToUnlockForWorld.value.flatMap(id =>
        F.opt(cars.FirstOrDefault(car => car.binding.uniqueIdentifier == id && !car.isUnlocked.value))
      );
      var next = saved.isSome ? saved : F.opt(cars.FirstOrDefault(car => !car.isUnlocked.value));
      carToUnlockForWorld.value = next.map(car => car.binding.uniqueIdentifier);
      _currentUnlockableCar.value = next;
    }

    /// <summary>The unlock is offered by itself once the cooldown is over.</summary>
    public bool shouldForceUnlock() =>
      currentUnlockableCar.isSome && carUnlocksController.remainingUnlockTime.millis <= 0;

    /// <summary>Unlocks the current car once its cooldown is over, with the unlock animation.</summary>
    void unlock() {
      if (_isUnlockAnimating.value || carUnlocksController.remainingUnlockTime.millis > 0) return;
      foreach (var car in currentUnlockableCar) {
        _isUnlockAnimating.value = true;
        car.unlockPermanently();
        carUnlocksController.carUnlocked();
        carUnlockBinding.backing.playUnlockAnimation().OnComplete(() => {
          refreshUnlockableCar();
          _isUnlockAnimating.value = false;
          unlockedNewCar(car);
          carUnlockBinding.backing.playAppear();
        });
      }
    }

    public void Dispose() => tracker.Dispose();
  }
}
