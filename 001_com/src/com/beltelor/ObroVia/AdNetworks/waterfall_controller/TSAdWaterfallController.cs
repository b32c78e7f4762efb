/*
 * Small values used around an ad waterfall. DebugState snapshots whether an ad is ready, together
 * with each network's state. AdFetchReport_ turns fetch progress into analytics events, and
 * AdFetchReportState_ gives each fetch state a printable name. AdNetworkPriority wraps an int rank
 * with value equality. The types share no state.
 */
using System;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using GenerationAttributes;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data.typeclasses;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public struct DebugState<A> : IEquatable<DebugState<A>> {
    public readonly bool hasAd;
    /// <summary>
    /// One tuple per network, in list order: the network, either its waterfall entry state or its
    /// own network state, and whether it holds an ad.
    /// </summary>
    public readonly ImmutableList<Tpl<AdNetwork, Either<AdWaterfallState, IAdNetworkState<A>>, HasAd>> waterfall;

    public DebugState(
      bool hasAd,
      ImmutableList<Tpl<AdNetwork, Either<AdWaterfallState, IAdNetworkState<A>>, HasAd>> waterfall
    ) {
      this.hasAd = hasAd;
      this.waterfall = waterfall;
    }

    /// <summary>
    /// Compares the lists element by element, so two snapshots built separately with the same
    /// tuples in the same order are equal.
    /// </summary>
    public bool Equals(DebugState<A> other) =>
      hasAd == other.hasAd && waterfall.SequenceEqual(other.waterfall);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is DebugState<A> && Equals((DebugState<A>) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Combines the two parts with the 397 multiplier; for example, hasAd true hashes to 1,
        // which gives 397 XOR the list's hash.
        return (hasAd.GetHashCode() * 397) ^ (waterfall != null ? waterfall.GetHashCode() : 0);
      }
    }

    public static bool operator ==(DebugState<A> left, DebugState<A> right) => left.Equals(right);
    public static bool operator !=(DebugState<A> left, DebugState<A> right) => !left.Equals(right);

    public override string ToString() =>
      $"{nameof(DebugState<A>)}[\n{nameof(hasAd)}: {hasAd},\n{waterfall.mkStringEnum("\n", "", "")}\n]";
  }

  public static class AdFetchReport_ {
    /// <summary>
    /// The returned reporter captures analytics and type, so each call with n and a state sends one
    /// AE_TLPAds_AdFetch event for that ad type.
    /// </summary>
    public static AdFetchReport create(LORVARELAnalytics analytics, AdType type) =>
      new AdFetchReport((n, state) =>
        analytics.report(new AE_TLPAds_AdFetch(n, type, state))
      );
  }

  public static class AdFetchReportState_ {
    /// <summary>
    /// Each listed state maps to its own name; any other value goes to F.matchErr with the type
    /// name and the value's text.
    /// </summary>
    public static readonly Str<AdFetchReportState> str =
      new Str.LambdaStr<AdFetchReportState>((AdFetchReportState a) => {
        switch (a) {
          case AdFetchReportState.Start:
            return "Start";
          case AdFetchReportState.Delayed:
            return "Delayed";
          case AdFetchReportState.Done:
            return "Done";
          case AdFetchReportState.Fail:
            return "Fail";
          case AdFetchReportState.NoFill:
            return "NoFill";
          case AdFetchReportState.AdExpired:
            return "AdExpired";
          case AdFetchReportState.IllegalStateSwitch:
            return "IllegalStateSwitch";
          default:
            return F.matchErr<string>(nameof(AdFetchReportState), a.ToString());
        }
      });
  }

  public struct AdNetworkPriority : IEquatable<AdNetworkPriority> {
    public readonly int priority;

    public AdNetworkPriority(int priority) { this.priority = priority; }

    public bool Equals(AdNetworkPriority other) => priority == other.priority;

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is AdNetworkPriority && Equals((AdNetworkPriority) obj);
    }

    /// <summary>
    /// The hash is the rank itself, so AdNetworkPriority(5) hashes to 5 and equal ranks always
    /// share a hash.
    /// </summary>
    public override int GetHashCode() => priority;

    public static bool operator ==(AdNetworkPriority left, AdNetworkPriority right) => left.Equals(right);
    public static bool operator !=(AdNetworkPriority left, AdNetworkPriority right) => !left.Equals(right);

    public override string ToString() => $"{nameof(AdNetworkPriority)}({priority})";
  }
}
