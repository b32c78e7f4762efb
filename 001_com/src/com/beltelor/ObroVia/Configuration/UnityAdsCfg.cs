/*
 * Immutable value holding a game id, a zone id, an inc zone id and an inc reward key, with all
 * four printed by ToString.
 */
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct UnityAdsCfg {
    public readonly string gameId;
    public readonly string zoneId;
    public readonly string incZoneId, incRewardKey;

    /// <summary>
    /// Assignment order is the reverse of parameter order, which has no effect since each field is
    /// set once.
    /// </summary>
    public UnityAdsCfg(string gameId, string zoneId, string incZoneId, string incRewardKey) {
      this.incRewardKey = incRewardKey;
      this.incZoneId = incZoneId;
      this.zoneId = zoneId;
      this.gameId = gameId;
    }

    public override string ToString() {
      return "UnityAdsCfg[" + $"{nameof(this.gameId)}: {this.gameId}, " + $"{nameof(this.zoneId)}: {this.zoneId}, " + $"{nameof(this.incZoneId)}: {this.incZoneId}, " + $"{nameof(this.incRewardKey)}: {this.incRewardKey}" + "]";
    }
  }
}
