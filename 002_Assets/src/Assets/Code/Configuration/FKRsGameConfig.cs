/*
 * Read-only wrapper around parsed FKRsGameCfgData. Its properties forward to that data, and its
 * equality and hashing depend on that data alone. The static parser wraps whatever the data parser
 * yields.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public sealed class FKRsGameConfig : IGameSpecificConfig, IImmediateConfig, IEquatable<FKRsGameConfig> {
    public const uint version = 4;

    public static readonly CfgSubVer subversion = new CfgSubVer(6);

    /// <summary>
    /// Single source for every property below; equality and hashing compare only this.
    /// </summary>
    public readonly FKRsGameCfgData data;
    public CarSelectCfg carSelectCfg => data.carSelectCfg;
    public GeneralGameSettingsKids generalKids => data.generalKids;
    public CoinsSettings coins => data.coins;
    public LevelFinishRewards levelFinishSettings => data.levelFinishSettings;
    public Option<MiniGames.MiniGamesCfg> miniGames => data.miniGamesCfg;
    public Option<CarCustomizationCfg> carCustomization => data.carCustomizationCfg;
    public Option<LevelCfg> levelSettings => data.levelCfg;

    public FKRsGameConfig(FKRsGameCfgData data) { this.data = data; }

    public override string ToString() => $"FKRsGameConfig(data: {data})";

    #region Equality

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        // Starting from zero, (0 * 397) ^ h equals h, so the result is just data's hash, or 0 when
        // data is null.
        hashCode = (hashCode * 397) ^ (data != null ? data.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(FKRsGameConfig other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return data.Equals(other.data);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is FKRsGameConfig && Equals((FKRsGameConfig) obj);
    }

    /// <summary>
    /// The static object.Equals returns true for two nulls or the same reference, false if only one
    /// is null, and otherwise calls Equals(object).
    /// </summary>
    public static bool operator ==(FKRsGameConfig left, FKRsGameConfig right) { return Equals(left, right); }

    public static bool operator !=(FKRsGameConfig left, FKRsGameConfig right) { return !Equals(left, right); }

    #endregion

    /// <summary>
    /// The path argument is ignored; only the parsed data reaches the constructor.
    /// </summary>
    public static readonly Config.Parser<object, FKRsGameConfig> parser =
      FKRsGameCfgData.parser.map((path, cfgData) => new FKRsGameConfig(cfgData));
  }
}
