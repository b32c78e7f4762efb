/*
 * Defines serializable IAP types: a Google Play subscription with billing period and optional free
 * trial, plus two empty virtual currency subclasses. Unity-serialized backing fields feed
 * read-only properties. Validation runs the base checks first and then clamps the trial length.
 */
using System;
using System.Collections.Immutable;
using AdvancedInspector;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.Purchases {
  [PublicAPI, Serializable, AdvancedInspector(true)]
  public class SubscriptionIAP : IAP {
    [SerializeField] GooglePlay.BillingPeriod _googlePlayBillingPeriod;
    public GooglePlay.BillingPeriod googlePlayBillingPeriod { get { return _googlePlayBillingPeriod; } }

    [SerializeField, Help(HelpType.Info, "Free trials must run for at least 3 days. At the end of the free trial, your users will be charged the full subscription price.")]
    UnityOptionUInt _googlePlayFreeTrialDays;
    /// <summary>
    /// Returns no value when no trial is set, otherwise the trial length in days.
    /// </summary>
    public Option<uint> googlePlayFreeTrialDays { get { return _googlePlayFreeTrialDays.value; } }

    public static class GooglePlay {
      public enum BillingPeriod : byte {
        Weekly, Monthly, ThreeMonths, SixMonths, Yearly
      }
    }

    /// <summary>
    /// Fixed to Subscription no matter how the instance was created.
    /// </summary>
    public override Type type { get { return Type.Subscription; } }

    // deserialization only
    SubscriptionIAP() {}

    public SubscriptionIAP(
      IAPListing defaultLanguageListing, Price price, [CanBeNull] string androidSku,
      Option<SweetPricingGroup> sweetPricing, GooglePlay.BillingPeriod googlePlayBillingPeriod,
      Option<uint> googlePlayFreeTrialDays
    ) : base(defaultLanguageListing, price, androidSku, sweetPricing) {
      _googlePlayBillingPeriod = googlePlayBillingPeriod;
      // The constructor does not clamp the trial, so a value under 3 stays as given until
      // onValidate runs.
      _googlePlayFreeTrialDays = new UnityOptionUInt(googlePlayFreeTrialDays);
    }

    public override string ToString() { return $"{nameof(SubscriptionIAP)}({uniqueId})"; }

    /// <summary>
    /// Base validation runs before the trial clamp, so the subscription's own rule is applied last.
    /// </summary>
    public override void onValidate() {
      base.onValidate();
      validateFreeTrial(_googlePlayFreeTrialDays);
    }

    /// <summary>
    /// Writes back through the ref and raises any set value below 3 to 3. For example, Some(1)
    /// becomes Some(3), Some(7) stays Some(7), and None stays None.
    /// </summary>
    public static void validateFreeTrial(Ref<Option<uint>> freeTrial) {
      var days = freeTrial.value;
      freeTrial.value = days.map(d => Math.Max(3u, d));
    }
  }

  /// <summary>
  /// Both currency classes add nothing to VirtualCurrencyIAP and exist only as separate
  /// serializable types.
  /// </summary>
  [PublicAPI, Serializable, AdvancedInspector(true)] public class VirtualCoinsIAP : VirtualCurrencyIAP {}
  [PublicAPI, Serializable, AdvancedInspector(true)] public class VirtualPremiumCurrencyIAP : VirtualCurrencyIAP {}
}
