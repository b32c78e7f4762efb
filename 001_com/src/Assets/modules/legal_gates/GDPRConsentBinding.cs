using System;
using com.beltelor.TLPLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The GDPR consent dialog: one toggle for analytics, one for ad targeting, and a button that
  /// confirms the choice.
  /// </summary>
  public class GDPRConsentBinding : MonoBehaviour {
#pragma warning disable 649
    [SerializeField, NotNull] Toggle _analytics, _adTargeting;
    [SerializeField, NotNull] Button _confirm;
#pragma warning restore 649

    /// <summary>What the player ticked.</summary>
    public struct GDPRConsent : IEquatable<GDPRConsent> {
      public readonly bool analyticsChecked, adTargetingChecked;

      public GDPRConsent(bool analyticsChecked, bool adTargetingChecked) {
        this.analyticsChecked = analyticsChecked;
        this.adTargetingChecked = adTargetingChecked;
      }

      public bool Equals(GDPRConsent other) =>
        analyticsChecked == other.analyticsChecked && adTargetingChecked == other.adTargetingChecked;
      public override bool Equals(object obj) => obj is GDPRConsent && Equals((GDPRConsent) obj);
      public override int GetHashCode() => (analyticsChecked ? 1 : 0) | (adTargetingChecked ? 2 : 0);
      public override string ToString() =>
        $"{nameof(GDPRConsent)}({nameof(analyticsChecked)}: {analyticsChecked}, " +
        $"{nameof(adTargetingChecked)}: {adTargetingChecked})";
    }

    /// <summary>
    /// Shows the given answers; consent completes with the ticked boxes when the player confirms.
    /// </summary>
    public class Init {
      public readonly Future<GDPRConsent> consent;

      public Init(GDPRConsentBinding backing, GDPRConsent current) {
        backing._analytics.isOn = current.analyticsChecked;
        backing._adTargeting.isOn = current.adTargetingChecked;
        consent = Future<GDPRConsent>.async(out var promise);
        var confirmed = false;
        backing._confirm.onClick.AddListener(() => {
          if (confirmed) return;
          confirmed = true;
          promise.complete(new GDPRConsent(backing._analytics.isOn, backing._adTargeting.isOn));
        });
      }
    }
  }
}
