/*
 * Wraps an optional SweetPricingGroup as a serializable UnityOption, created either empty or from
 * an existing Option.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Purchases.sweet_pricing {
  [PublicAPI, Serializable]
  public class SweetPricingGroupOption : UnityOption<SweetPricingGroup> {
    public SweetPricingGroupOption() {}
    public SweetPricingGroupOption(Option<SweetPricingGroup> value) : base(value) {}
  }
}
