/*
 * Runs the first-start legal gate: Init shows the consent panel, swaps to the age panel once
 * consent is accepted, and lets the player step a year picker within a fixed window before
 * confirming. The confirmed year comes out once through the dateSelected future, as the 1st of
 * January of that year. The gate keeps no other state, since the current year lives in the
 * closures of the button listeners.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The first-start gate: the player accepts the terms, then picks their year of birth. The date
  /// of birth given out is the 1st of January of that year.
  /// </summary>
  public class ConsentAndAgeGate : MonoBehaviour {
    /// <summary>
    /// The lowest year that can be picked is this many years before the current one.
    /// </summary>
    const int YEARS_SHOWN_BACK = 100;

#pragma warning disable 649
    [SerializeField, NotNull] GameObject _consentPanel, _agePanel;
    [SerializeField, NotNull] Button _acceptConsent;
    [SerializeField, NotNull] Button _previousYear, _nextYear, _confirmAge;
    [SerializeField, NotNull] Text _year;
#pragma warning restore 649

    public class Init {
      public readonly Future<DateTime> dateSelected;

      public Init(ConsentAndAgeGate backing, Option<DateTime> dateOfBirth) {
        var thisYear = DateTime.Now.Year;
        // The picker starts at the known birth year, or at the current year when none is given.
        var year = dateOfBirth.fold(thisYear, d => d.Year);
        void showYear() => backing._year.text = year.ToString();

        backing._consentPanel.SetActive(true);
        backing._agePanel.SetActive(false);
        showYear();

        backing._acceptConsent.onClick.AddListener(() => {
          backing._consentPanel.SetActive(false);
          backing._agePanel.SetActive(true);
        });
        backing._previousYear.onClick.AddListener(() => {
          // The year is clamped to the window, so a starting year below it jumps up to the lowest
          // year on the first press.
          year = Math.Max(thisYear - YEARS_SHOWN_BACK, year - 1);
          showYear();
        });
        backing._nextYear.onClick.AddListener(() => {
          year = Math.Min(thisYear, year + 1);
          showYear();
        });

        dateSelected = Future<DateTime>.async(out var promise);
        var selected = false;
        backing._confirmAge.onClick.AddListener(() => {
          // Only the first confirm completes the promise, and later clicks do nothing.
          if (selected) return;
          selected = true;
          promise.complete(new DateTime(year, 1, 1));
        });
      }
    }
  }

  [Serializable]
  public class ConsentAndAgeGatePrefab : com.beltelor.TLPLib.Data.TagPrefab<ConsentAndAgeGate> { }

  /// <summary>The game's own legal gates: the consent and age gate, then the GDPR dialog.</summary>
  [Serializable]
  public class TlpLegalGates {
#pragma warning disable 649
    [SerializeField, NotNull] ConsentAndAgeGatePrefab _ageGatesPrefab;
    [SerializeField, NotNull] GDPRConsentBindingPrefab _gdprConsentBindingPrefab;
#pragma warning restore 649

    public ConsentAndAgeGatePrefab ageGatesPrefab => _ageGatesPrefab;
    public GDPRConsentBindingPrefab gdprConsentBindingPrefab => _gdprConsentBindingPrefab;
  }
}
