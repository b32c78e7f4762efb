/*
 * Two immutable payloads for events sent to Facebook. One is a named event with an optional value
 * and an optional parameter list; the other is a purchase with amount, currency and parameters.
 * Both compare by value over all their fields, and their hash codes use the same fields, so equal
 * instances hash alike. == and != go through object.Equals, which settles null cases before
 * calling the overridden Equals.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.Analytics {
  public class FacebookData : IFacebookData, IEquatable<FacebookData> {
    public readonly string name;
    public readonly Option<double> valueToSum;
    public readonly Option<ImmutableArray<FacebookEventParameter>> parameters;

    /// <summary>
    /// Named event with parameters and no value to sum; the next constructor gives the reverse, a
    /// value and no parameters.
    /// </summary>
    public FacebookData(string name, ImmutableArray<FacebookEventParameter> parameters) : 
      this(name, Option<double>.None, parameters.some()) {}

    public FacebookData(string name, Option<double> valueToSum) :
      this (name, valueToSum, Option<ImmutableArray<FacebookEventParameter>>.None) {}

    public FacebookData(string name, Option<double> valueToSum, Option<ImmutableArray<FacebookEventParameter>> parameters) {
      this.name = name;
      this.valueToSum = valueToSum;
      this.parameters = parameters;
    }

    public override string ToString() => 
      $"{nameof(FacebookData)}(" +
      $"name: {name}, " +
      $"valueToSum: {valueToSum}, " +
      $"parameters: {parameters}" +
      ")";

    /// <summary>
    /// Fields are folded in order as hash*397 XOR fieldHash, wrapping on overflow under unchecked.
    /// With three field hashes of 1 the steps give 1, then 397^1 = 396, then 396*397 = 157212 and
    /// ^1 = 157213. A null name adds 0.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (name != null ? name.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ valueToSum.GetHashCode();
        hashCode = (hashCode * 397) ^ parameters.GetHashCode();
        return hashCode;
      }
    }

    #region Equality

    /// <summary>
    /// Null is never equal, and the same reference is equal without comparing fields; otherwise
    /// name, value and parameters must all match.
    /// </summary>
    public bool Equals(FacebookData other) =>
      !ReferenceEquals(other, null) && (ReferenceEquals(this, other) || (
        string.Equals(name, other.name) &&
        valueToSum.Equals(other.valueToSum) &&
        parameters.Equals(other.parameters)
        ));

    public override bool Equals(object obj) =>
      !ReferenceEquals(obj, null) && (
      ReferenceEquals(this, obj) ||
      (obj is FacebookData && Equals((FacebookData) obj))
      );

    public static bool operator ==(FacebookData left, FacebookData right) => object.Equals(left, right);
    public static bool operator !=(FacebookData left, FacebookData right) => !object.Equals(left, right);
    #endregion
  }

  public class FacebookPurchaseData : IFacebookData, IEquatable<FacebookPurchaseData> {
    public readonly double purchaseAmount;
    public readonly string currency;
    public readonly ImmutableArray<FacebookEventParameter> parameters;

    public FacebookPurchaseData(double purchaseAmount, string currency, ImmutableArray<FacebookEventParameter> parameters) {
      this.purchaseAmount = purchaseAmount;
      this.currency = currency;
      this.parameters = parameters;
    }

    public override string ToString() =>
      $"{nameof(FacebookPurchaseData)}(" +
      $"purchaseAmount: {purchaseAmount}, " +
      $"currency: {currency}, " +
      $"parameters: [{GenerationAttributes.Helpers.enumerableToString((IEnumerable<FacebookEventParameter>) parameters)}]" +
      ")";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ this.purchaseAmount.GetHashCode();
        hashCode = (hashCode * 397) ^ (this.currency != null ? this.currency.GetHashCode() : 0);
        // An ImmutableArray hashes by its underlying array, which matches its Equals, since that
        // compares the array reference rather than the items.
        hashCode = (hashCode * 397) ^ this.parameters.GetHashCode();
        return hashCode;
      }
    }

    #region Equality

    public bool Equals(FacebookPurchaseData other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      // parameters.Equals on an ImmutableArray is true only when both wrap the same array, so two
      // purchases built from separately created arrays with equal items are not equal.
      return this.purchaseAmount.Equals(other.purchaseAmount) && string.Equals(this.currency, other.currency) && this.parameters.Equals(other.parameters);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(obj, null)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is FacebookPurchaseData && Equals((FacebookPurchaseData) obj);
    }

    public static bool operator ==(FacebookPurchaseData left, FacebookPurchaseData right) => object.Equals(left, right);

    public static bool operator !=(FacebookPurchaseData left, FacebookPurchaseData right) => !object.Equals(left, right);
    #endregion
  }
}
