using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  public class DataCollectionConsentTests {
    static Option<GeocodeResult> country(string code) => F.some(new GeocodeResult(code));

    [Fact]
    public void gdprCountriesAskTheirAgeAndTheLastKnownCountryAppliesWithoutAGeocode() {
      // As the Loader makes it: the device's country and the age the gate gave.
      var outside = DataCollectionConsent.ageDependant(country("us"), F.some(new Age(10)));
      Assert.True(outside.asGDPR.isNone);
      Assert.False(outside.asGlobal.get.canConsent);

      var german = DataCollectionConsent.ageDependant(country("de"), F.some(new Age(15)));
      var gdpr = german.asGDPR.get;
      Assert.Equal(ThingRestriction.RestrictedByAge, german.adTargetingDataCollectionAllowed.value);
      Assert.False(german.dataMonetizationAllowed.value);
      german.setAge(new Age(16));
      Assert.True(gdpr.needsGDPRConsent);
      Assert.Equal(ThingRestriction.RestrictedByUser, german.adTargetingDataCollectionAllowed.value);
      Assert.False(german.analyticsDataCollectionAllowed.value);

      // No geocode this start: the country seen last time still rules; 13 is old enough in Spain.
      Assert.True(DataCollectionConsent.ageDependant(Option<GeocodeResult>.None, F.some(new Age(13))).asGDPR.isSome);
      Assert.True(DataCollectionConsent.ageDependant(country("ES"), F.some(new Age(13))).asGDPR.get.canConsent);
      // Past the consent gate the player may answer whatever the age.
      Assert.True(DataCollectionConsent.canConsent(country("de")).asGDPR.get.canConsent);
    }
  }
}
