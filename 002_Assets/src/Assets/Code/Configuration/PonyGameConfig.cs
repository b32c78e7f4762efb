/*
 * Singleton config with a private constructor, whose miniGames is fixed at construction to Some of
 * the default mini-games config.
 */
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public class PonyGameConfig : IGameSpecificConfig, IImmediateConfig {
    PonyGameConfig() { }
    public Option<MiniGames.MiniGamesCfg> miniGames { get; } = F.some(MiniGames.MiniGamesCfg.defaultCfg);
    public static readonly PonyGameConfig instance = new PonyGameConfig();
  }
}
