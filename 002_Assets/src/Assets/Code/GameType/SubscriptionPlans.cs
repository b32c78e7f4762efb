/*
 * Defines three serialized subscription plans, each a price, an Android SKU and a Google Play
 * billing period. It turns them into SubscriptionIAP objects that share one listing and one
 * free-trial setting. Conversion is deferred through lazy values, and both the combined list and
 * the named UnvalidatedIAP entries keep plan0, plan1, plan2 order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using PlanPeriod = com.beltelor.ObroVia.Purchases.SubscriptionIAP.GooglePlay.BillingPeriod;

namespace Assets.Code.GameType {
  /// <summary>
  /// Plain serializable data; SubscriptionPlans below converts each instance into a
  /// SubscriptionIAP.
  /// </summary>
  [Serializable] public class SubscriptionPlan {
    [SerializeField] Price _price;
    public Price price => _price;

    [SerializeField] string _androidSku;
    public string androidSku => _androidSku;

    [SerializeField] PlanPeriod _googlePlayBillingPeriod;
    public PlanPeriod googlePlayBillingPeriod => _googlePlayBillingPeriod;

    public SubscriptionPlan(Price price, string androidSku, PlanPeriod googlePlayBillingPeriod) {
      _price = price;
      _androidSku = androidSku;
      _googlePlayBillingPeriod = googlePlayBillingPeriod;
    }
  }

  [CreateAssetMenu(fileName = "Subscription Plans", menuName = "Game/Subscription Plans")]
  public class SubscriptionPlans : ScriptableObject {

    [SerializeField] IAPListing _listing = new IAPListing { title = "Unlock all ValsaVia Games" };
    /// <summary>
    /// Free-trial setting shared by every plan; onValidate passes it to
    /// SubscriptionIAP.validateFreeTrial.
    /// </summary>
    [SerializeField] UnityOptionUInt _freeTrial = new UnityOptionUInt(Option.some(7U));

    [SerializeField] SubscriptionPlan _plan0 = new SubscriptionPlan(
      new Price(149 /*1.49 $*/), "subscription_plan_0", PlanPeriod.Monthly
    );
    [SerializeField] SubscriptionPlan _plan1 = new SubscriptionPlan(
      new Price(399 /*3.99 $*/), "subscription_plan_1", PlanPeriod.ThreeMonths
    );
    [SerializeField] SubscriptionPlan _plan2 = new SubscriptionPlan(
      new Price(599 /*5.99 $*/), "subscription_plan_2", PlanPeriod.Yearly
    );

    /// <summary>
    /// Every plan reuses the same listing and trial and gets no sweet pricing group; only price,
    /// SKU and period differ.
    /// </summary>
    SubscriptionIAP toIAP(SubscriptionPlan plan) => new SubscriptionIAP(_listing, plan.price, plan.androidSku,
      Option<SweetPricingGroup>.None, plan.googlePlayBillingPeriod, _freeTrial);

    readonly LazyVal<SubscriptionIAP> plan0L, plan1L, plan2L;
    public SubscriptionIAP plan0 => plan0L.strict;
    public SubscriptionIAP plan1 => plan1L.strict;
    public SubscriptionIAP plan2 => plan2L.strict;

    readonly LazyVal<NonEmpty<ImmutableList<SubscriptionIAP>>> plansL;
    public ImmutableList<SubscriptionIAP> plans => plansL.strict;

    /// <summary>
    /// The lambdas read the serialized fields only when first forced, after Unity has filled them
    /// in, not during construction, when the initializer defaults are still in place.
    /// </summary>
    SubscriptionPlans() {
      plan0L = F.lazy(() => toIAP(_plan0));
      plan1L = F.lazy(() => toIAP(_plan1));
      plan2L = F.lazy(() => toIAP(_plan2));

      // Three elements are always present, so get on the NonEmpty conversion cannot fail here.
      plansL = F.lazy(() => ImmutableList.Create(plan0, plan1, plan2).toNonEmpty().get);
    }

    /// <summary>
    /// Keys come from list position: index 0 yields "plan0" and index 2 yields "plan2".
    /// </summary>
    public IEnumerable<UnvalidatedIAP> all => plans.Select((plan, idx) =>
      new UnvalidatedIAP($"plan{idx}", plan)
    );

    public void onValidate() => SubscriptionIAP.validateFreeTrial(_freeTrial);
  }
}
