/*
 * Keeps the player's date of birth in player prefs, exposes it and a derived age as reactive
 * values, and runs the consent, age and GDPR gate dialogs. The consent and age gate is skipped
 * when a date is already stored. Otherwise the chosen date is saved, the gate's game object is
 * destroyed and two analytics events are reported.
 */
using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.modules.legal_gates {
  public static class LegalGatesInitProcess {
    ///<summary>Do not set this unless you know what you are doing.</summary>
    static readonly PrefVal<Option<DateTime>> _dateOfBirth = PrefVal.player.custom(
      "date_of_birth", F.none<DateTime>(), SerializedRW.opt(SerializedRW.dateTime),
      PrefVal.OnDeserializeFailure.ReturnDefault
    );
    public static IRxVal<Option<System.DateTime>> dateOfBirth { get { return _dateOfBirth; } }

    /// <summary>
    /// Recomputes whenever the stored date changes and stays none until a date is saved.
    /// </summary>
    public static readonly IRxVal<Option<Age>> age = _dateOfBirth.map(dateOpt => dateOpt.map(calculateAge));

    public static Age calculateAge(DateTime dateOfBirth) {
      // Falls back to age 0 when the calculation gives no right-side result.
      return Age.calculate(dateOfBirth, DateTime.Now).rightValue.getOrElse(new Age(0u));
    }

    public static Future<DateTime> startConsentAndAgeGate(
      Func<ConsentAndAgeGate> createConsentAndAgeGate, LORVARELAnalytics analytics
    ) {
      // Iterating the option runs the body only when a date is stored, so that date is returned at
      // once without building the gate.
      foreach (var _dateOfBirth in dateOfBirth.value) {
        return Future.successful(_dateOfBirth);
      }

      var gate = createConsentAndAgeGate();
      if (Log.d.isDebug()) Log.d.debug($"[{nameof(LegalGatesInitProcess)}] Starting age gate dialog.");
      var init = new ConsentAndAgeGate.Init(gate, dateOfBirth.value);
      init.dateSelected.onComplete(date => {
        UnityEngine.Object.Destroy(gate.gameObject);
        LegalGatesInitProcess._dateOfBirth.value = date.some();

        analytics.report(new AE_Generic(
          AE_Generic.Kind.ConsentPassed
        ));
        analytics.report(new AE_Generic(
          AE_Generic.Kind.AgeGatePassed
        ));
      });
      return init.dateSelected;
    }

    public static Future<GDPRConsentBinding.GDPRConsent> startGDPRGate(
      GDPRConsentBinding gdprConsent,
      GDPRConsentBinding.GDPRConsent currentConsent
    ) {
      var init = new GDPRConsentBinding.Init(gdprConsent, currentConsent);
      // Destroys the binding component once consent completes, whatever the chosen value.
      init.consent.onComplete(_ =>
        UnityEngine.Object.Destroy(gdprConsent)
      );

      return init.consent;
    }
  }

  [Serializable]
  public partial class RalletecLegalGateBindingPrefab : TagPrefab<RalletecLegalGateBinding> { }
}
