/*
 * Drives a shop dialog of buy buttons, where each button is filled from the IAP at the same index.
 * The MonoBehaviour holds the serialized buttons, an optional no-ads info element and an ease
 * curve, which Init reads. Once the store future completes, Init fills each button and forwards
 * its clicks as BuyingCurrency requests to currencyButtonPressed. setDialogActive shows or hides
 * the elements and, when showing them, scales them up on a staggered timeline. Subclasses add
 * elements by overriding elementsToAnimate.
 */
namespace Assets.Code.Screens.Shop {
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Code.Init;
using Code.Models;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using UnityEngine;

[Serializable]
public class BuyCurrencyDialogBindingOpt : UnityOption<BuyCurrencyDialogBinding> { }

public class BuyCurrencyDialogBinding : MonoBehaviour {
  public class Init : IDisposable {
    readonly ImmutableArray<Transform> _elementsToAnimate;
    readonly AnimationCurve elementsToAppearEase;

    protected virtual ImmutableArray<Transform> elementsToAnimate() =>
      _elementsToAnimate;
    
    public void Dispose() => this.tracker.Dispose();
    /// <summary>
    /// Subclasses register their own subscriptions here, so Dispose ends them too.
    /// </summary>
    protected readonly DisposableTracker tracker = new DisposableTracker();

    public Init(
      BuyCurrencyDialogBinding backing, Future<ITLPSupportedIAB> iabF,
      Subject<PurchasesInitPartFKRs.BuyingCurrency> currencyButtonPressed,
      System.Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
      CurrencyModel currencyModel, ImmutableArray<VirtualCurrencyIAP> currencyIAPs, 
      IRxVal<bool> adsDisabled
    ) {
      this.elementsToAppearEase = backing._elementsToAppearEase;
      this._elementsToAnimate = ImmutableArray.CreateRange(
        backing._buyCurrencyButtons.Select(button => button.transform)
      );
      // When the no-ads info is configured, it is animated after all the buttons.
      foreach (var noAdsInfo in backing.noAdsInfoOpt.value) this._elementsToAnimate = this._elementsToAnimate.Add(noAdsInfo);
     
      // Buttons must be filled according to iaps
      if (backing._buyCurrencyButtons.Count != currencyIAPs.Length)
        Log.d.error(
          $"{nameof(VirtualCurrencyIAP)} count ({currencyIAPs.Length}) should be == "
          + $"to {nameof(BuyCurrencyButton)} count in the {nameof(BuyCurrencyDialogBinding)} "
          + $"({backing._buyCurrencyButtons.Count})!"
        );

      // A count mismatch is only logged; collect keeps just the buttons whose index has an IAP, so
      // extra buttons stay unfilled and unsubscribed, and extra IAPs get no button.
      iabF.onComplete(iab => {
        backing._buyCurrencyButtons.collect((currentButton, idx) =>
          currencyIAPs.get(idx).map(iap => {
            setButtonVisual(currentButton, iap, iab, adsDisabled);
            // Each click emits its own IAP, and joinAll merges every button's stream into a single
            // subscription.
            return currentButton.button.onClick.map(_ => iap); 
          })
        ).joinAll().subscribe(this.tracker, 
          iap => currencyButtonPressed.push(
            new PurchasesInitPartFKRs.BuyingCurrency(iap, currencyModel, onPurchaseSuccess)
          )
        );
      });
    }

    /// <summary>
    /// Hiding just deactivates the elements, with no animation.
    /// </summary>
    public void setDialogActive(bool active) {
      var dialogElements = elementsToAnimate();
      foreach (var e in dialogElements) e.gameObject.SetActive(active);
      if (active) {
        foreach (var element in dialogElements) {
          // Scale is zeroed before the timeline starts so elements don't flash at full size.
          element.localScale = Vector3.zero;
        }
        var timeline = TweenTimeline.Builder.create()
                                    .tap(e => {
                                       // Element i starts at i*0.1s and runs 0.2s; for three
                                       // elements that is 0–0.2, 0.1–0.3 and 0.2–0.4, so 0.4s in
                                       // all.
                                       for (var i = 0; i < dialogElements.Length; i++)
                                         e.insert(i * .1f, Tweener.tweenScale(
                                           dialogElements[i], Vector3.zero, Vector3.one,
                                           new Ease(elementsToAppearEase.Evaluate), .2f
                                         ));
                                     }).build();
        timeline.managed().play();
      }
    }
    
    static void setButtonVisual(
      BuyCurrencyButton currentButton, VirtualCurrencyIAP iap,
      ITLPSupportedIAB iab, IRxVal<bool> adsDisabled
    ) {
      // The price is shown from cents until the store price arrives; 199 cents prints as 1.99,
      // using the current culture's separator.
      currentButton.price.text = $"{iap.price(iab.store.storeKind).cents * .01:F}"; // fallback display price
      iab.getState(iap).storePrice.onComplete(price => currentButton.price.text = price.displayPrice);
      currentButton.amount.text = iap.amount.ToString();
      // An extraAmount of 0 hides the Free label.
      var hasExtraAmount = iap.extraAmount > 0;
      currentButton.additionalCurrencyForFree.gameObject.SetActive(hasExtraAmount);
      if (hasExtraAmount) {
        currentButton.additionalCurrencyForFree.text = $"Free {iap.extraAmount}";
      }
      // If the IAP disables ads, the icon stays until adsDisabled first becomes true. Otherwise it
      // is hidden right away.
      foreach (var noAdsIcon in currentButton.noAdsIconOpt.value) {
        noAdsIcon.gameObject.SetActive(true);
        if (iap.onPurchaseDisablesAds) {
          adsDisabled.filter(F.i).toFuture().onComplete(_ => noAdsIcon.gameObject.SetActive(false));
        } else {
          noAdsIcon.gameObject.SetActive(false);
        }
      }
    }
  }
  /// <summary>
  /// Order matters here, because index i pairs with currencyIAPs[i].
  /// </summary>
  [SerializeField, NotNull, NonEmpty] protected List<BuyCurrencyButton> _buyCurrencyButtons;

  public int buyCurrencyButtonsCount => this._buyCurrencyButtons.Count;
  
  [SerializeField, NotNull] UnityOptionTransform noAdsInfoOpt;
  [SerializeField, NotNull] AnimationCurve _elementsToAppearEase;
}
}
