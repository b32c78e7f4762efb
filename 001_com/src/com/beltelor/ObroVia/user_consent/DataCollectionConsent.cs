/*
 * Chooses the consent rules for the player and forwards every consent query to the chosen
 * IConsent. The geocode's upper-cased country code maps to a GDPR consent age, which gives a
 * GDPRConsent; no geocode or an unlisted country gives a GlobalConsent. Age lives in a reactive
 * ref that setAge updates and that is handed to the chosen consent.
 */
using System;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.user_consent {
  public class DataCollectionConsent : IConsent {
    private readonly IConsent consent;
    [PublicAPI]
    public static DataCollectionConsent canConsent(
      Option<GeocodeResult> geocodingOpt
    ) {
      // Uses the CanConsent side, so eligibility does not depend on any age and the age ref starts
      // empty.
      return new DataCollectionConsent(geocodingOpt, default(CanConsent));
    }

    [PublicAPI]
    public static DataCollectionConsent ageDependant(
      Option<GeocodeResult> geocodingOpt, Option<Age> ageOpt
    ) {
      return new DataCollectionConsent(geocodingOpt, ageOpt);
    }

    // 13 - UK, Sweden, Spain, Belgium, Denmark, Slovakia, Poland, Latvia, Ireland
    // 14 - Austria, Estonia
    // 15 - France, Greece
    // 16 - Germany, Italy, Bulgaria, Czechia, Cyprus, Hungary, Lithuania, Luxembourg, Malta, Netherlands, Portugal, Romania, Slovenia, Finland, Croatia
    private DataCollectionConsent(Option<GeocodeResult> geocodingOpt, Either<Option<Age>, CanConsent> ageOpt) {
      {
        // Order matters: a passed geocode overwrites the cache before it is used, while a missing
        // one is replaced by the last cached value, so a failed lookup still reaches the country
        // mapping.
        var pref = PrefVal.player.opt(
          "cached-geocode", F.none<GeocodeResult>(), GeocodeResult.serializedRW,
          PrefVal.OnDeserializeFailure.ReturnDefault
        );
        if (geocodingOpt.valueOut(out GeocodeResult geo)) pref.value = geo.some();
        else geocodingOpt = pref.value;
      }

      // Only the age-dependant side carries an age; flatten turns both a missing left side and a
      // missing age into none.
      _ageRef = RxRef.a(ageOpt.leftValue.flatten());

      // Swaps the initial age for the live ref, so an age set later through setAge reaches the
      // consent object built below.
      var consentSettings = ageOpt.mapLeft(_ => (IRxVal<Option<Age>>)ageRef);
      consent = geocodingOpt
       .flatMap(geo => {
          // Invariant upper-casing makes "fr" match "FR" whatever the device culture; it then maps
          // to 15 and a GDPRConsent with that age.
          string countryCode = geo.countryCode.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
          if (new[] {"GB", "SE", "ES", "BE", "DK", "SK", "PL", "LV", "IE"}.contains(countryCode)) {
            return 13u.some();
          } else if (new[] {"EE", "AT"}.contains(countryCode)) {
            return 14u.some();
          } else if (new[] {"FR", "GR"}.contains(countryCode)) {
            return 15u.some();
          } else if (
            new[] {
              "BG", "CZ", "DE", "IT", "CY", "LT", "LU", "HU", "MT", "NL", "PT", "RO", "SI", "FI", "HR"
            }.contains(countryCode)
          ) {
            return 16u.some();
          } else {
            return Option<uint>.None;
          }
        })
       .fold(
          () => (IConsent) new GlobalConsent(consentSettings),
          gdprConsentAge => new GDPRConsent(gdprConsentAge, consentSettings)
        );
    }

    public IRxVal<bool> analyticsDataCollectionAllowed => consent.analyticsDataCollectionAllowed;
    public IRxVal<ThingRestriction> adTargetingDataCollectionAllowed => consent.adTargetingDataCollectionAllowed;

    public IRxVal<bool> dataMonetizationAllowed => consent.dataMonetizationAllowed;

    public Option<GDPRConsent> asGDPR => consent.asGDPR;
    public Option<GlobalConsent> asGlobal => consent.asGlobal;

    private readonly IRxRef<Option<Age>> _ageRef;
    public IRxVal<Option<Age>> ageRef => _ageRef;

    public void setAge(Age age) { _ageRef.value = age.some(); }
    public void setAge(DateTime dateOfBirth) { setAge(calculateAge(dateOfBirth)); }

    /// <summary>
    /// Falls back to Age 0 when Age.calculate gives no right value, and measures against local
    /// DateTime.Now.
    /// </summary>
    public static Age calculateAge(DateTime dateOfBirth) =>
      Age.calculate(dateOfBirth, DateTime.Now).rightValue.getOrElse(new Age(0));

    public override string ToString() => $"{nameof(DataCollectionConsent)}[" +
      $"{nameof(consent)}: {consent}, " +
      $"{nameof(_ageRef)}: {_ageRef}]";
  }
}
