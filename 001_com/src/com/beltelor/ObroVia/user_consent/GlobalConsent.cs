/*
 * Consent settings with fixed answers: analytics collection is always off, ad targeting is
 * unrestricted, and monetization follows a stored player preference. Whether the user can consent
 * comes from either a live age value or a given CanConsent.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.user_consent {
  public class GlobalConsent : IConsent {
    /// <summary>
    /// The preference is static, so every GlobalConsent reports the same monetization flag through
    /// dataMonetizationAllowed.
    /// </summary>
    public static readonly PrefVal<bool> dataCollectionAllowedGlobal = PrefVal.player.boolean("data-collection", true);


    private readonly Either<IRxVal<Option<Age>>, CanConsent> consentSettings;

    public IRxVal<bool> analyticsDataCollectionAllowed => RxVal.cached(false);
    public IRxVal<ThingRestriction> adTargetingDataCollectionAllowed => RxVal.cached(ThingRestriction.Unrestricted);
    public IRxVal<bool> dataMonetizationAllowed => dataCollectionAllowedGlobal;

    /// <summary>
    /// With an age source, the current value decides: no age gives false, and an age at or above
    /// Age._13 gives true. A CanConsent value always gives true.
    /// </summary>
    public bool canConsent => consentSettings.fold(
      a => a.value.fold(false, c => c >= Age._13),
      c => true
    );
    public Option<GDPRConsent> asGDPR => Option<GDPRConsent>.None;
    public Option<GlobalConsent> asGlobal { get; }


    public GlobalConsent(
      Either<IRxVal<Option<Age>>, CanConsent> consentSettings
    ) {
      this.consentSettings = consentSettings;
      // Set once to this object, so callers holding an IConsent can reach the global form.
      this.asGlobal = F.some(this);
    }

    public override string ToString() => $"{nameof(GlobalConsent)}[" +
      $"{nameof(consentSettings)}: {consentSettings}, " +
      $"{nameof(analyticsDataCollectionAllowed)}: {analyticsDataCollectionAllowed}, " +
      $"{nameof(adTargetingDataCollectionAllowed)}: {adTargetingDataCollectionAllowed}, " +
      $"{nameof(dataMonetizationAllowed)}: {dataMonetizationAllowed}, " +
      $"{nameof(canConsent)}: {canConsent}" +
    "]";
  }
}
