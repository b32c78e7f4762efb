using com.beltelor.ObroVia.Configuration;

namespace Assets.Code.Configuration {
  /// <summary>The game config of the advanced moto game flavour.</summary>
  public sealed class AdvancedMotoGameConfig {
    /// <summary>Sub version of the config this code reads, asked for with the "advanced-2" version.</summary>
    public static readonly CfgSubVer subversion = new CfgSubVer(1);
  }
}
