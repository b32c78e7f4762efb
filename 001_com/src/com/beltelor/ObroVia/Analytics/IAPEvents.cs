/*
 * Two purchase-related analytics events that also report to Facebook. Each stores its purchase
 * details and turns them into a FacebookData payload: a successful purchase with its sku, and a
 * valid subscription with its sku and trial flag. Both compare and hash by value over their stored
 * fields, with null strings hashing to 0.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.TLPLib.Data;
using UnityEngine;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_TLPIAB_SuccessfulPurchase : IFacebookEvent, IAnalyticsEvent, IEquatable<AE_TLPIAB_SuccessfulPurchase> {
    private readonly string sku;

    /// <summary>
    /// Builds a new payload on every read, under the event name successful_purchase with one sku
    /// parameter; the sku is passed through s before it goes into the parameter.
    /// </summary>
    public IFacebookData facebookData {
      get { return new FacebookData("successful_purchase",  
          ImmutableArray.Create(FacebookEventParameter.a("sku", s(sku))));}
    }

    public AE_TLPIAB_SuccessfulPurchase(string sku) {
      this.sku = sku;
    }

    public override string ToString() => $"{nameof(AE_TLPIAB_SuccessfulPurchase)}(sku: {sku})";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (this.sku != null ? this.sku.GetHashCode() : 0);
        return hashCode;
      }
    }

    #region Equality

    /// <summary>
    /// Equality rests on sku alone, so two events with null skus are equal, since
    /// string.Equals(null, null) is true.
    /// </summary>
    public bool Equals(AE_TLPIAB_SuccessfulPurchase other) => 
      !ReferenceEquals(other, null) && (
      ReferenceEquals(this, other) || string.Equals(this.sku, other.sku)
      );

    public override bool Equals(object obj) =>
      !ReferenceEquals(obj, null) && (
      ReferenceEquals(this, obj)  ||
      (obj is AE_TLPIAB_SuccessfulPurchase && Equals((AE_TLPIAB_SuccessfulPurchase) obj))
      );

    /// <summary>
    /// object.Equals returns true for two nulls and false for exactly one null before reaching the
    /// virtual Equals.
    /// </summary>
    public static bool operator ==(AE_TLPIAB_SuccessfulPurchase left, AE_TLPIAB_SuccessfulPurchase right)
      => object.Equals(left, right);

    public static bool operator !=(AE_TLPIAB_SuccessfulPurchase left, AE_TLPIAB_SuccessfulPurchase right)
      => !object.Equals(left, right);
    #endregion
  }
  
  public class AE_TLPIAB_Subscription_Valid : IFacebookEvent, IAnalyticsEvent, IEquatable<AE_TLPIAB_Subscription_Valid> {
    private readonly string purchaseSku;
    private readonly bool trial;

    public IFacebookData facebookData {
      // Builds a fresh payload on each read, with the sku under the key purchaseSku and the trial
      // flag as a second parameter; unlike the purchase event, the sku goes in without s.
      get { return new FacebookData("subscription_valid",
          ImmutableArray.Create(
            FacebookEventParameter.a("purchaseSku", purchaseSku),
            FacebookEventParameter.a("trial", trial)));}
    }

    public AE_TLPIAB_Subscription_Valid(string purchaseSku, bool trial) {
      this.purchaseSku = purchaseSku;
      this.trial = trial;
    }

    public override string ToString() => $"{nameof(AE_TLPIAB_Subscription_Valid)}(purchaseSku: {purchaseSku}, trial: {trial})";

    /// <summary>
    /// Mixes sku then trial in the same 397 pattern as the other types, so instances equal under
    /// Equals share a hash.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (this.purchaseSku != null ? this.purchaseSku.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ this.trial.GetHashCode();
        return hashCode;
      }
    }

    #region Equality

    public bool Equals(AE_TLPIAB_Subscription_Valid other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      return string.Equals(this.purchaseSku, other.purchaseSku) && this.trial == other.trial;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(obj, null)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is AE_TLPIAB_Subscription_Valid && Equals((AE_TLPIAB_Subscription_Valid) obj);
    }

    public static bool operator ==(AE_TLPIAB_Subscription_Valid left, AE_TLPIAB_Subscription_Valid right) => object.Equals(left, right);

    public static bool operator !=(AE_TLPIAB_Subscription_Valid left, AE_TLPIAB_Subscription_Valid right) => !object.Equals(left, right);
    #endregion
  }
}
