using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.user_consent {
  /// <summary>What the player allowed to be collected, under the rules of their country.</summary>
  public interface IConsent {
    IRxVal<bool> analyticsDataCollectionAllowed { get; }
    IRxVal<ThingRestriction> adTargetingDataCollectionAllowed { get; }
    IRxVal<bool> dataMonetizationAllowed { get; }
    /// <summary>Some when the GDPR rules apply.</summary>
    Option<GDPRConsent> asGDPR { get; }
    /// <summary>Some when the rules outside the GDPR countries apply.</summary>
    Option<GlobalConsent> asGlobal { get; }
  }

  /// <summary>Whether a thing may be done, and if not, who said no.</summary>
  public enum ThingRestriction : byte { Unrestricted, RestrictedByUser, RestrictedByAge }

  /// <summary>Stands for "the player may consent whatever their age" (see DataCollectionConsent.canConsent).</summary>
  public struct CanConsent {
    public override string ToString() => nameof(CanConsent);
  }
}
