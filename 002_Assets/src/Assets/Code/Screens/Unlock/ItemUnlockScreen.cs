/*
 * Unity screen bases that show purchase buttons, and optionally a rewarded-ad button, with store
 * prices filled in asynchronously. The Init constructor hides both buy buttons and clears the
 * price labels. setItemPrice and setAllContentPrice then wait for a store price and reveal the
 * matching button with its display price, cancelling any earlier wait for that button. The ad
 * subclass turns a click on the watch-ad button into a rewarded ad and pushes to
 * watchedIncentivized once the video is watched. onEnter subscribes to ad availability to show or
 * hide that button, and disable drops the subscription.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Ads;
using com.beltelor.TLPLib.dispose;
using Assets.Code.Utils;
using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Unlock {
  public abstract class ItemUnlockScreen : ScreenBehaviour {
    [SerializeField] protected UIClickForwarder _buyOneItem;
    [SerializeField] protected UIClickForwarder _buyAllContent;

    [SerializeField] protected Text oneItemPrice;
    [SerializeField] protected Text allContentPrice;
    
    #region NoAds button behaviour

    /// <summary>
    /// Only disableNoAds touches these arrays: every object in the first is switched on and every
    /// object in the second is switched off.
    /// </summary>
    [SerializeField] GameObject[] noAdsObjectsToEnable;
    [SerializeField] GameObject[] noAdsObjectsToDisable;

    #endregion

    public abstract class Init : DefaultScreen, IHasBuyWholeGameButton, GameUsableScreen, System.IDisposable {
      readonly ItemUnlockScreen backing;

      public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }

      public UIClickForwarder buyOneItem => backing._buyOneItem;
      public UIClickForwarder buyAllContent => backing._buyAllContent;

      public bool buyAllContentActive {
        get => buyAllContent.gameObject.activeSelf;
        set => buyAllContent.gameObject.SetActive(value);
      }

      /// <summary>
      /// This is true whether or not a price has arrived for the all-content button.
      /// </summary>
      public bool buyAllContentHasPrice => true;

      /// <summary>
      /// Each holds the pending price wait for one button, so that a later setPrice call for the
      /// same button can cancel it first.
      /// </summary>
      Option<ISubscription> oneItemPriceSubscription = F.none<ISubscription>();
      Option<ISubscription> allContentPriceSubscription = F.none<ISubscription>();

      protected Init(
        ItemUnlockScreen backing, ScreensEnum screenType, string nameSuffix = default
      ) : base(screenType, nameSuffix) {
        this.backing = backing;

        // The buttons stay hidden until setPrice receives a price or buyAllContentActive is set.
        backing._buyOneItem.gameObject.SetActive(false);
        backing._buyAllContent.gameObject.SetActive(false);
        backing.oneItemPrice.text = backing.allContentPrice.text = "";
      }

      public void Dispose() {}

      public override GameObject gameObject => backing.gameObject;

      public virtual bool hasActiveButtons =>
        backing._buyOneItem.gameObject.activeSelf || backing._buyAllContent.gameObject.activeSelf;

      public void setItemPrice(IAPState purchase) =>
        setPrice(purchase, backing._buyOneItem, backing.oneItemPrice, ref oneItemPriceSubscription);

      public void setAllContentPrice(IAPState purchase) =>
        setPrice(purchase, backing._buyAllContent, backing.allContentPrice, ref allContentPriceSubscription);

      /// <summary>
      /// Because the ref field is overwritten, two quick calls leave only the latest IAPState able
      /// to show the button and write its label.
      /// </summary>
      public static void setPrice(
        IAPState iapState, Component button, Text text, ref Option<ISubscription> subscriptionOpt
      ) {
        foreach (var subscription in subscriptionOpt)
          subscription.unsubscribe();

        subscriptionOpt = F.some(iapState.storePrice.onCompleteCancellable(price => {
          button.gameObject.SetActive(true);
          text.text = price.displayPrice;
        }));
      }

      public void disableNoAds() {
        foreach (var obj in backing.noAdsObjectsToEnable)
          obj.SetActive(true);
        foreach (var obj in backing.noAdsObjectsToDisable)
          obj.SetActive(false);
      }
    }
  }

  public abstract class ItemUnlockScreenWithAds : ItemUnlockScreen {
    [SerializeField, FormerlySerializedAs("watchAds")] UIClickForwarder _watchAd;

    /// <summary>
    /// The constructor shows the watch-ad button only when testing shortcuts are on. onEnter later
    /// replaces that with live ad availability.
    /// </summary>
    public abstract new class Init : ItemUnlockScreen.Init {
      readonly ItemUnlockScreenWithAds backing;
      public UIClickForwarder watchAd => backing._watchAd;

      readonly Subject<Unit> _watchedIncentivized = new Subject<Unit>();
      public IObservable<Unit> watchedIncentivized => _watchedIncentivized;
      
      readonly LORVARELAnalytics analytics;

      /// <summary>
      /// This starts as the empty subscription, so calling disable before onEnter has nothing real
      /// to cancel.
      /// </summary>
      ISubscription incentivizedAdSubscription = Subscription.empty;
      readonly RewardedPlacement placement = RewardedPlacements.WORLD_UNLOCK;
      readonly RewardedAds ads;


      protected Init(
        ItemUnlockScreenWithAds backing, RewardedAds ads, LORVARELAnalytics analytics,
        ScreensEnum screenType, string nameSuffix = default
      ) : base(backing, screenType, nameSuffix) {

        this.backing = backing;
        this.analytics = analytics;
        this.ads = ads;

        // reset states & hide buttons
        backing._watchAd.gameObject.SetActive(allowFakeWatchingAds);

        // watch incentivized ad to get unlock:
        // we need to subscribe this way if we wanna show fake video action
        backing._watchAd.onClick.subscribe(backing.gameObject, _ => {
          // fold turns a missing result into false, meaning the ad was not shown. A present result
          // becomes true, after attaching a handler that pushes only when the video reports it was
          // watched.
          var shown = ads.showRewarded(this.analyticsScreenName(), placement)
            .fold(false, result => {
              result.videoWatched.onComplete(watched => {
                if (watched)
                  _watchedIncentivized.push(F.unit);
              });

              return true;
            });
          // When the ad could not be shown, the reward is granted at once, but only with testing
          // shortcuts on. Otherwise the click has no effect.
          if (!shown && allowFakeWatchingAds)
            _watchedIncentivized.push(F.unit);
        });
      }

      public override void onEnter() {
        base.onEnter();
        // On each availability value, this reports a button-render event and shows the button if
        // an ad is available or testing shortcuts are on.
        incentivizedAdSubscription = ads.rewardedAdAvailable(placement)
        .map(a => a.isAvailable())
        .subscribe(NoOpDisposableTracker.instance, hasInc => {
          analytics.report(new AE_TLPAds_IncentivizedButtonRender(hasInc, this.analyticsScreenName()));
          backing._watchAd.gameObject.SetActive(hasInc || allowFakeWatchingAds);
        });
      }

      /// <summary>
      /// Cancelling here stops availability updates while the screen is disabled. The next onEnter
      /// creates a fresh subscription.
      /// </summary>
      public override void disable() {
        base.disable();
        incentivizedAdSubscription.unsubscribe();
      }

      static bool allowFakeWatchingAds => TestingShortcuts.enabled;

      public override bool hasActiveButtons =>
        base.hasActiveButtons || backing._watchAd.gameObject.activeSelf;
    }
  }
}
