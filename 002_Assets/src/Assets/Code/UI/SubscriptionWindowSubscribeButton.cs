/*
 * Fills a subscription button's price and billing-period labels. The price gets a trailing slash
 * so the two read together, for example "4.99/" beside "Month".
 */
using System;
using static com.beltelor.ObroVia.Purchases.SubscriptionIAP.GooglePlay;
using com.beltelor.TLPLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  public class SubscriptionWindowSubscribeButton : MonoBehaviour {
    [SerializeField, NotNull] Text price;
    [SerializeField, NotNull] Text period;
    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    public UIClickForwarder clickForwarder { get { return _clickForwarder; } }

    public void setPriceText(string priceText) { price.text = priceText + "/"; }

    public void setPeriod(BillingPeriod period) { this.period.text = periodToText(period); }

    /// <summary>
    /// Throws for any period not listed here.
    /// </summary>
    private static string periodToText(BillingPeriod period) {
      switch (period) {
        case BillingPeriod.Weekly: return "Week";
        case BillingPeriod.Monthly: return "Month";
        case BillingPeriod.ThreeMonths: return "3 Months";
        case BillingPeriod.SixMonths: return "6 Months";
        case BillingPeriod.Yearly: return "Year";
        default: throw new ArgumentOutOfRangeException(nameof(period), period, null);
      }
    }
  }
}
