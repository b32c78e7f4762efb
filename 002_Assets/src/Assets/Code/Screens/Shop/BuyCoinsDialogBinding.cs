/*
 * Adds a button to the shared currency shop dialog that grants coins for watching a rewarded ad.
 * Init passes the coin IAPs up to the base class, adds the ad button to the elements that animate
 * in, and writes the reward amount on both of its labels. One subscription combines the
 * ads-disabled flag with ad availability to show, enable and shake the button. A second maps each
 * click to the current availability and either plays the ad or opens an info dialog. Both
 * subscriptions sit on the base tracker, so disposing Init ends them.
 */
namespace Assets.Code.Screens.Shop {
using System.Collections.Immutable;
using Code.Configuration;
using Code.Init;
using Code.Models;
using Code.Screens.Dialog;
using Code.Screens.enums;
using Code.Screens.Factories;
using JetBrains.Annotations;
using modules.screen_controller;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using UnityEngine.UI;

public class BuyCoinsDialogBinding : BuyCurrencyDialogBinding {
  public class Init : BuyCurrencyDialogBinding.Init {
    public readonly CurrencyForRewardedAdButtonBinding currencyForRewardedAdButtonBinding;
    /// <summary>
    /// Only this class can push to the subject; outside code gets the read-only view below.
    /// </summary>
    readonly Subject<Unit> _coinsForRewardedAdCollected = new Subject<Unit>();

    /// <summary>
    /// The ad button goes after the base elements, so it is the last to scale in during
    /// setDialogActive's staggered timeline.
    /// </summary>
    protected override ImmutableArray<Transform> elementsToAnimate() =>
      base.elementsToAnimate().Add(this.currencyForRewardedAdButtonBinding.transform);

    public IObservable<Unit> coinsForRewardedAdCollected => this._coinsForRewardedAdCollected;

    /// <summary>
    /// The same placement is used for the availability checks and for showing the ad, which keeps
    /// them in step.
    /// </summary>
    readonly RewardedPlacement rewardedPlacement = Ads.RewardedPlacements.GET_FREE_COINS_STORE;
    
    public Init(
      BuyCoinsDialogBinding backing, IScreen<ScreensEnum> screen,
      Future<ITLPSupportedIAB> iabF, ImmutableArray<VirtualCoinsIAP> coinsIAPs,
      Subject<PurchasesInitPartFKRs.BuyingCurrency> currencyButtonPressed,
      System.Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
      IRxVal<bool> adsDisabled, RewardedAds ads, GameCoinsModel gameCoins,
      FreeCoinsForRewardedAd coinsForRewardedAd, LORVARELAnalytics analytics,
      LazyVal<DialogFactory> dialogFactory
    ) : base(
      backing, iabF, currencyButtonPressed, onPurchaseSuccess, gameCoins,
      coinsIAPs.upcast<VirtualCoinsIAP, VirtualCurrencyIAP>().ToImmutableArray(), adsDisabled
    ) {
      this.currencyForRewardedAdButtonBinding = backing.currencyForRewardedAdButton;
      // Both labels are filled once here, but a finished ad grants whatever
      // coinsForRewardedAd.value holds at that moment.
      this.currencyForRewardedAdButtonBinding.currencyRewardOnDisabled.text = 
      this.currencyForRewardedAdButtonBinding.currencyRewardOnEnabled.text =
        coinsForRewardedAd.value.ToString();
      var getCoinsForRewardedAdButtonAnim = UiAnimationsFkr.createShakeAnimation(
        backing.currencyForRewardedAdButton.transform,
        interval: 1f,
        loopMode: TweenManager.Loop.forever()
      );
      // Worked cases: if ads are purchased, the button is hidden. If ads are not purchased and the
      // ad is Loading, it is also hidden. If the ad is in any other state except Ready, it is
      // visible but disabled and still. Only Ready makes it enabled and shaking.
      adsDisabled.zip(ads.rewardedAdAvailable(this.rewardedPlacement), F.t).subscribe(this.tracker, tpl => {
        var (noAdsPurchased, rewardedAdAvailability) = tpl;
        // Disable button if ads have been purchased or ads are loading
        this.currencyForRewardedAdButtonBinding
              .gameObject.SetActive(
                !noAdsPurchased && rewardedAdAvailability != AdAvailability.Loading
              );
        var available = !noAdsPurchased && rewardedAdAvailability == AdAvailability.Ready;
        backing.currencyForRewardedAdButton.buttonToggle.setEnabled(available);
        if (available) getCoinsForRewardedAdButtonAnim.play();
        else getCoinsForRewardedAdButtonAnim.stop();
      });
      
      // Handle reward button clicks
      backing.currencyForRewardedAdButton.clickForwarded.onClick.map(_ =>
        ads.rewardedAdAvailable(this.rewardedPlacement).value.isAvailable()
      ).subscribe(this.tracker, adAvailable => {
        if (adAvailable) {
          // The body runs once for each value showRewarded yields; if it yields none, nothing
          // plays and no fallback dialog opens.
          foreach (var future in ads.showRewarded(screen.baseScreenName, this.rewardedPlacement).map(task => task.videoWatched)) {
            future.onComplete(fullyWatched => {
              // A skipped or interrupted ad grants nothing and pushes no event.
              if (fullyWatched) {
                var coins = coinsForRewardedAd.value;
                gameCoins.savedValue += coins;
                // Coins are persisted before the analytics report and the event, so listeners see
                // a saved balance.
                CurrencyModel.saveOnDisk();
                analytics.report(new AE_Coins(true, coins, AE_Coins.Action.WatchAd));
                this._coinsForRewardedAdCollected.push(F.unit);
              }
            });
          }
        }
        else {
          // This is reached only when the ad was not available at the moment of the click.
          dialogFactory.strict.createShortInfo("No video ad available", "Close", ModalDialog.ButtonType.NEGATIVE);
        }
      });
    }
  }
  
  [SerializeField, NotNull] CurrencyForRewardedAdButtonBinding currencyForRewardedAdButton;
}
}
