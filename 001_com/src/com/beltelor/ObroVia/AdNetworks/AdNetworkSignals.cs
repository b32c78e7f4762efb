/*
 * Bundles four reactive values that tell the game how to behave while an ad is open: how UI input
 * is blocked, whether sound is off, whether timers pause, and whether Unity renders the ad. The
 * empty instance and disableSoundsAndPauseTimer build common sets from constant values. fold
 * merges several sets into one. The bool values are combined with anyOf, and the UI state takes
 * the strongest value by the priority in or. Equality and hashing work on the four reactive
 * objects themselves, not on their current values.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Ad network signals that are propagated to game when ad is open for certain
  /// actions (e.g. pause game for interstitial ad, mute audio for video ad, etc...).
  /// </summary>
  public struct AdNetworkSignals : System.IEquatable<AdNetworkSignals> {
    public enum DisableUIInput : byte {
      False,
      WithSpinner,
      WithoutSpinner,

      /// <summary>
      /// Nothing shares the underlying value of False, so the two compare equal and isDisabled
      /// treats both as not disabled.
      /// </summary>
      Nothing = False
    }

    public readonly IRxVal<DisableUIInput> disableUiInput;
    public readonly IRxVal<bool> disableGameSound;
    /// <summary>Pause applicable gameplay timers until ad closes.</summary>
    public readonly IRxVal<bool> pauseApplication;
    public readonly IRxVal<bool> adRenderedByUnity;

    /// <summary>Empty signals - no ad will be shown.</summary>
    public static readonly AdNetworkSignals empty = new AdNetworkSignals(
      disableUiInput: RxVal.cached(DisableUIInput.False),
      disableGameSound: RxVal.cached(false),
      pauseApplication: RxVal.cached(false),
      adRenderedByUnity: RxVal.cached(false)
    );

    /// <summary>
    /// The one pause value drives both sound and timer pausing, so the two always change together.
    /// UI input and the rendered flag stay constant false.
    /// </summary>
    public static AdNetworkSignals disableSoundsAndPauseTimer(IRxVal<bool> pause) => new AdNetworkSignals(
      disableUiInput: RxVal.cached(DisableUIInput.False),
      disableGameSound: pause,
      pauseApplication: pause,
      adRenderedByUnity: RxVal.cached(false)
    );

    public AdNetworkSignals(
      IRxVal<DisableUIInput> disableUiInput, IRxVal<bool> disableGameSound, IRxVal<bool> pauseApplication,
      IRxVal<bool> adRenderedByUnity
    ) {
      this.disableUiInput = disableUiInput;
      this.disableGameSound = disableGameSound;
      this.pauseApplication = pauseApplication;
      this.adRenderedByUnity = adRenderedByUnity;
    }

    public override string ToString() =>
      $"AdNetworkSignals(" +
      $"disableUiInput: {disableUiInput}, disableGameSound: {disableGameSound}, pauseApplication: {pauseApplication}, " +
      $"adRenderedByUnity: {adRenderedByUnity})";

    #region Equality
    /// <summary>
    /// Each field is compared with its own Equals, so two sets are equal only if those reactive
    /// objects report equal. Matching current values alone is not enough.
    /// </summary>
    public bool Equals(AdNetworkSignals other) =>
      disableUiInput.Equals(other.disableUiInput) &&
      disableGameSound.Equals(other.disableGameSound) &&
      pauseApplication.Equals(other.pauseApplication) &&
      adRenderedByUnity.Equals(other.adRenderedByUnity);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is AdNetworkSignals && Equals((AdNetworkSignals) obj);
    }

    public override int GetHashCode() {
      unchecked {
        int hashCode = 0;
        // Multiply-then-xor with 397 mixes the four hashes in order. A null field adds 0, so a
        // default struct with all fields null hashes to 0.
        hashCode = (hashCode * 397) ^ (disableUiInput != null ? disableUiInput.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (disableGameSound != null ? disableGameSound.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (pauseApplication != null ? pauseApplication.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (adRenderedByUnity != null ? adRenderedByUnity.GetHashCode() : 0);
        return hashCode;
      }
    }

    public static bool operator ==(AdNetworkSignals left, AdNetworkSignals right) => left.Equals(right);
    public static bool operator !=(AdNetworkSignals left, AdNetworkSignals right) => !(left == right);
    #endregion
  }

  public static class AdNetworkSignalsExts {
    // Combine all signals.
    public static AdNetworkSignals fold(this IList<AdNetworkSignals> signals) {
      var sound = signals.Select(s => s.disableGameSound).anyOf();
      var pause = signals.Select(s => s.pauseApplication).anyOf();
      // The current UI states are folded from a False seed with or. For example, WithoutSpinner,
      // False, WithSpinner gives WithSpinner, and no states at all give False.
      var ui = signals.Select(s => s.disableUiInput).traverse(
        allStates => allStates.Aggregate(
          AdNetworkSignals.DisableUIInput.False,
          (s1, s2) => s1.or(s2)
        )
      );
      var rendered = signals.Select(s => s.adRenderedByUnity).anyOf();

      return new AdNetworkSignals(ui, sound, pause, rendered);
    }

    public static AdNetworkSignals.DisableUIInput or(
      this AdNetworkSignals.DisableUIInput s1, AdNetworkSignals.DisableUIInput s2
    ) {
      // WithSpinner is checked first so it outranks WithoutSpinner whichever side it is on:
      // or(WithoutSpinner, WithSpinner) is WithSpinner.
      if (s1 == AdNetworkSignals.DisableUIInput.WithSpinner || s2 == AdNetworkSignals.DisableUIInput.WithSpinner)
        return AdNetworkSignals.DisableUIInput.WithSpinner;
      if (s1 == AdNetworkSignals.DisableUIInput.WithoutSpinner || s2 == AdNetworkSignals.DisableUIInput.WithoutSpinner)
        return AdNetworkSignals.DisableUIInput.WithoutSpinner;
      return AdNetworkSignals.DisableUIInput.False;
    }

    /// <summary>
    /// Both spinner variants count as disabled; only False (alias Nothing) does not.
    /// </summary>
    public static bool isDisabled(this AdNetworkSignals.DisableUIInput state) => state != AdNetworkSignals.DisableUIInput.False;
  }
}
