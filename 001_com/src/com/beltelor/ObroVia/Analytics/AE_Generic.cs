/*
 * Analytics event that carries only a kind, for one-off events such as consent steps, the age
 * gate, subscription screens and GDPR choices. Every kind is reported under the single event name
 * "generic-event", with its kebab-case label in a "kind" field.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_Generic : ICrunchyEvent {
    /// <summary>
    /// Byte-backed, so members get the values 0, 1, 2 and so on in declaration order; inserting a
    /// member shifts the numeric value of every member after it.
    /// </summary>
    public enum Kind : byte {
      ConsentPresented,
      ConsentPassed,
      AgeGatePassed,

      SubscriptionOpenedWhenUnauthorized,
      SubscriptionOpenedWhenAuthorized,
      SubscriptionOpenedWhenSubscribed,
      SubscriptionAuthorizeClicked,
      SubscriptionAuthorized,
      SubscriptionFreeTrialClicked,

      GeocodingForXPromoWasRequiredButIsNotAvailable,

      GDPRConsentOpened, GDPRConsentCompleted, GDPRConsentedToAnalytics, GDPRConsentedToAdTargeting
    }

    public static class Kind_ {
      /// <summary>
      /// Each label is the member name split into lowercase hyphenated words, for example
      /// GDPRConsentedToAdTargeting becomes gdpr-consented-to-ad-targeting.
      /// </summary>
      public static readonly Str<Kind> str = new Str.LambdaStr<Kind>(k => {
        switch (k) {
          case Kind.ConsentPresented:
            return "consent-presented";
          case Kind.ConsentPassed:
            return "consent-passed";
          case Kind.AgeGatePassed:
            return "age-gate-passed";
          case Kind.SubscriptionOpenedWhenUnauthorized:
            return "subscription-opened-when-unauthorized";
          case Kind.SubscriptionOpenedWhenAuthorized:
            return "subscription-opened-when-authorized";
          case Kind.SubscriptionOpenedWhenSubscribed:
            return "subscription-opened-when-subscribed";
          case Kind.SubscriptionAuthorizeClicked:
            return "subscription-authorize-clicked";
          case Kind.SubscriptionAuthorized:
            return "subscription-authorized";
          case Kind.SubscriptionFreeTrialClicked:
            return "subscription-free-trial-clicked";
          case Kind.GeocodingForXPromoWasRequiredButIsNotAvailable:
            return "geocoding-for-x-promo-was-required-but-is-not-available";
          case Kind.GDPRConsentOpened:
            return "gdpr-consent-opened";
          case Kind.GDPRConsentCompleted:
            return "gdpr-consent-completed";
          case Kind.GDPRConsentedToAnalytics:
            return "gdpr-consented-to-analytics";
          case Kind.GDPRConsentedToAdTargeting:
            return "gdpr-consented-to-ad-targeting";
          default:
            // Reached only for a value not listed above, such as an out-of-range byte cast to
            // Kind.
            return matchErr<string>(nameof(Kind), k.ToString());
        }
      });
    }

    public readonly Kind kind;

    public AE_Generic(Kind kind) {
      this.kind = kind;
    }

    /// <summary>
    /// Built anew on every read. For Kind.AgeGatePassed it yields the event "generic-event" with
    /// the single pair ("kind", "age-gate-passed").
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "generic-event",
      ImmutableArray.Create<KeyValuePair<string, string>>(
        kv("kind", kind.s(Kind_.str))
      )
    );

    /// <summary>
    /// Prints the label, not the enum name, for example AE_Generic(consent-passed).
    /// </summary>
    public override string ToString() => $"{nameof(AE_Generic)}({kind.s(Kind_.str)})";
  }
}
