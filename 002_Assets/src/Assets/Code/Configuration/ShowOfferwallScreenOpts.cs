/*
 * Decides whether an offerwall screen may be shown, using a per-network ban table.
 * shouldShowOfferwall looks up the offerwall's network, and the BanModeExts.matches extension
 * compares the stored ban mode with whether the offerwall's functions are game-handled or
 * SDK-handled.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Code.Configuration {
  public struct ShowOfferwallScreenOpts : System.IEquatable<ShowOfferwallScreenOpts> {
    public enum BanMode { GameHandled, SDKHandled, Both }

    public readonly Dictionary<AdNetwork, BanMode> bannedAdNetworks;

    public ShowOfferwallScreenOpts(Dictionary<AdNetwork, BanMode> bannedAdNetworks) {
      this.bannedAdNetworks = bannedAdNetworks;
    }

    public bool Equals(ShowOfferwallScreenOpts other) => bannedAdNetworks.SequenceEqual(other.bannedAdNetworks);
    public override bool Equals(object obj) =>
      !ReferenceEquals(null, obj)
      && obj is ShowOfferwallScreenOpts && Equals((ShowOfferwallScreenOpts) obj);
    public override int GetHashCode() => (bannedAdNetworks != null ? bannedAdNetworks.GetHashCode() : 0) * 397;
    public static bool operator ==(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) => left.Equals(right);
    public static bool operator !=(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) => !left.Equals(right);

    public override string ToString() =>
      $"{nameof(ShowOfferwallScreenOpts)}[" +
      $"{nameof(bannedAdNetworks)}: {bannedAdNetworks.mkStringEnum()}" +
      "]";

    /// <summary>
    /// A network absent from the table is always shown; otherwise it is hidden only when the mode
    /// matches. For example, SDKHandled with game-handled fns gives matches false, so the offerwall
    /// is shown.
    /// </summary>
    public bool shouldShowOfferwall(TlpOfferwall ow) {
      var mode = bannedAdNetworks.get(ow.network);
      if (mode.isNone) return true;
      return !mode.get.matches(ow.fns);
    }
  }

  public static class BanModeExts {
    public static bool matches(
      this ShowOfferwallScreenOpts.BanMode mode,
      Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> e
    ) {
      // Left of the Either means game-handled and Right means SDK-handled. Both bans either kind,
      // and an undefined enum value bans nothing.
      switch (mode) {
        case ShowOfferwallScreenOpts.BanMode.GameHandled:
          return e.isLeft;
        case ShowOfferwallScreenOpts.BanMode.SDKHandled:
          return e.isRight;
        case ShowOfferwallScreenOpts.BanMode.Both:
          return true;
        default:
          return false;
      }
    }
  }
}
