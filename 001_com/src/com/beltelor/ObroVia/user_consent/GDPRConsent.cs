/*
 * Models consent where a GDPR age applies. The player is eligible only if the age setting allows
 * it, and each of analytics and ad targeting has a stored answer that is NoInfo, Declined or
 * Accepted. Both answers are static prefs shared by every instance and by the static gate flow,
 * which shows the legal gate, reports analytics events and saves what the player chose.
 * Eligibility and stored answers are zipped into reactive restriction values, so saved answers
 * flow into existing instances. Data monetization is always reported as disallowed here.
 */
using System;
using Assets.modules.legal_gates;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.user_consent {
  public class GDPRConsent : IConsent {
    /// <summary>
    /// These byte values are what gets stored, so existing numbers must not change.
    /// </summary>
    private enum GDPRConsentState : byte {
      NoInfo = 0,
      Declined = 1,
      Accepted = 2
    }

    public readonly IRxVal<bool> eligibleToConsentGDPR;

    public IRxVal<bool> analyticsDataCollectionAllowed { get; }

    public IRxVal<ThingRestriction> adTargetingDataCollectionAllowed { get; }

    public IRxVal<bool> dataMonetizationAllowed => RxVal.cached(false);

    public Option<GDPRConsent> asGDPR { get; }
    public Option<GlobalConsent> asGlobal => Option<GlobalConsent>.None;

    private static readonly ISerializedRW<GDPRConsentState> rw =
      SerializedRW
        .byte_
        .map(
          b => {
            // An unknown byte maps to none, which the prefs treat as a deserialize failure rather
            // than a valid state.
            switch (b) {
              case 0: return GDPRConsentState.NoInfo.some();
              case 1: return GDPRConsentState.Declined.some();
              case 2: return GDPRConsentState.Accepted.some();
              default: return F.none<GDPRConsentState>();
            }
          },
          state => (byte) state
        );

    /// <summary>
    /// Existing saves are read by this exact key string, so it must stay spelled as it is.
    /// </summary>
    private static readonly PrefVal<GDPRConsentState> analyticsConsent = PrefVal.player.custom(
      "analitics-data-collection-consent",
      GDPRConsentState.NoInfo,
      rw,
      PrefVal.OnDeserializeFailure.ReturnDefault
    );
    private static readonly PrefVal<GDPRConsentState> adTargetingConsent =
      PrefVal.player.custom(
        "ad-targeting-data-collection-consent",
        GDPRConsentState.NoInfo,
        rw,
        PrefVal.OnDeserializeFailure.ReturnDefault
      );

    public GDPRConsent(
      uint gdprConsentAge,
      Either<IRxVal<Option<Age>>, CanConsent> consentSettings
    ) {
      // Age-dependant settings make eligibility follow the live age, while a CanConsent setting
      // makes it always true.
      eligibleToConsentGDPR = consentSettings.fold(
        maybeAgeRx => maybeAgeRx.map(maybeAge => _canConsent(maybeAge, gdprConsentAge)),
        _ => RxVal.cached(true)
      );

      // Example: ineligible gives RestrictedByAge whatever was stored; eligible with Accepted
      // gives Unrestricted; eligible with NoInfo or Declined gives RestrictedByUser.
      Func<IRxVal<GDPRConsentState>, IRxVal<ThingRestriction>> consentZip =
        gdprConsentState => eligibleToConsentGDPR.zip(
          gdprConsentState,
          (isAble, consentState) => {
            return isAble
              ? consentState == GDPRConsentState.Accepted
                ? ThingRestriction.Unrestricted
                : ThingRestriction.RestrictedByUser
              : ThingRestriction.RestrictedByAge;
          }
        );

      analyticsDataCollectionAllowed = consentZip(analyticsConsent).map(a => a.allowed());
      adTargetingDataCollectionAllowed = consentZip(adTargetingConsent);
      asGDPR = F.some(this);
    }

    public bool canConsent => eligibleToConsentGDPR.value;

    /// <summary>
    /// Declined counts as answered, so only a missing answer on either topic asks again, and never
    /// while ineligible.
    /// </summary>
    public bool needsGDPRConsent =>
      eligibleToConsentGDPR.value && (analyticsConsent.value == GDPRConsentState.NoInfo || adTargetingConsent.value == GDPRConsentState.NoInfo);

    public override string ToString() {
      return $"{nameof(GDPRConsent)}[" + $"{nameof(eligibleToConsentGDPR)}: {eligibleToConsentGDPR}, " +
        $"{nameof(analyticsDataCollectionAllowed)}: {analyticsDataCollectionAllowed}, " +
        $"{nameof(adTargetingDataCollectionAllowed)}: {adTargetingDataCollectionAllowed}, " +
        $"{nameof(dataMonetizationAllowed)}: {dataMonetizationAllowed}, " +
        $"{nameof(canConsent)}: {canConsent}, " +
        $"{nameof(needsGDPRConsent)}: {needsGDPRConsent}]";
    }

    /// <summary>
    /// Seeds the gate with the currently accepted flags, then on completion reports the choices and
    /// saves both answers. After it completes, neither pref is NoInfo.
    /// </summary>
    public static Future<Unit> startGDPRGate(GDPRConsentBinding gdprConsentBinding, Option<LORVARELAnalytics> maybeAnaltics) {
      maybeAnaltics.each(a => a.report(new AE_Generic(AE_Generic.Kind.GDPRConsentOpened)));
      return LegalGatesInitProcess
       .startGDPRGate(
          gdprConsentBinding,
          new GDPRConsentBinding.GDPRConsent(analyticsConsent.value == GDPRConsentState.Accepted, adTargetingConsent.value == GDPRConsentState.Accepted)
        )
       .map(
          result => {
            maybeAnaltics.each(a => {
              if (result.analyticsChecked)
                a.report(new AE_Generic(AE_Generic.Kind.GDPRConsentedToAnalytics));
              if (result.adTargetingChecked)
                a.report(new AE_Generic(AE_Generic.Kind.GDPRConsentedToAdTargeting));
              a.report(new AE_Generic(AE_Generic.Kind.ConsentPassed));
            });
            
            setAnalyticsConsent(result.analyticsChecked);
            setAdTargetingConsent(result.adTargetingChecked);
            return F.unit;
          }
        );
    }
    
    /// <summary>
    /// The value is set before save. Because the pref is the reactive source zipped in the
    /// constructor, live restriction values update too.
    /// </summary>
    private static void setAnalyticsConsent(bool accepted) {
      analyticsConsent.value = accepted ? GDPRConsentState.Accepted : GDPRConsentState.Declined;
      analyticsConsent.save();
    }

    private static void setAdTargetingConsent(bool accepted){
      adTargetingConsent.value = accepted ? GDPRConsentState.Accepted : GDPRConsentState.Declined;
      adTargetingConsent.save();
    }

    /// <summary>
    /// No known age gives false; age 16 against a threshold of 16 gives true.
    /// </summary>
    private static bool _canConsent(Option<Age> ageOpt, uint gdprConsentAge) => ageOpt.fold(false, age => age.value >= gdprConsentAge);
  }
}
