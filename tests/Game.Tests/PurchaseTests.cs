/*
 * Creates TLPIAB for the Google Play store with one permanent product and a recording analytics
 * object, and runs frames so billing can initialize. A purchase made before the store has a
 * payment fails: it returns none, leaves the product unowned and reports a purchase error. After
 * OpenIAB.setPurchase marks the product as paid, the same call succeeds, the ownership value turns
 * true and a successful-purchase event is reported.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using OnePF;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class PurchaseTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    [Fact]
    public void anUnpaidPurchaseFailsAndAPaidOneIsOwned() {
      EngineHost.reset();
      var store = new IAP.GooglePlayStore("public-key");
      var noAds = new PermanentIAP(null, new Price(199), "no_ads", Option<SweetPricingGroup>.None);
      var analytics = new Reported();
      var iab = TLPIAB.create(
        analytics,
        F.some(new TLPIAB.InitData(Either<TLPIAB.IOSInitData, TLPIAB.AndroidInitData>.Right(new TLPIAB.AndroidInitData(F.some("public-key"))))),
        ImmutableArray.Create<IAP>(noAds), Option<SweetPricingInitialized>.None, store
      );
      EngineHost.runFrames(2);
      // Billing support is read only after the two frames that let initialization run.
      var billing = iab.billingSupported.value.get.get;
      // This reactive value is read once before the paid purchase and once after it, so it must
      // follow the product's state.
      var owned = billing.getState(noAds).isPurchasedBool();

      var unpaid = billing.purchase(noAds);
      EngineHost.runFrames(2);
      Assert.True(unpaid.value.get.isNone);
      Assert.False(owned.value);
      Assert.True(analytics.events.OfType<AE_TLPIAB_Purchase>().Single().error.isSome);

      // This marks the product as paid in OpenIAB, so the next purchase succeeds.
      OpenIAB.setPurchase("no_ads");
      var paid = billing.purchase(noAds);
      EngineHost.runFrames(2);
      Assert.True(paid.value.get.isSome);
      Assert.True(owned.value);
      Assert.Contains(analytics.events, e => e is AE_TLPIAB_SuccessfulPurchase);
    }
  }
}
