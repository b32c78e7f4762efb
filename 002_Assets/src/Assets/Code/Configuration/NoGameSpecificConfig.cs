/*
 * Singleton config, reachable only through instance because the constructor is private, that
 * always reports no mini-games.
 */
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public class NoGameSpecificConfig : IGameSpecificConfig, IImmediateConfig {
    NoGameSpecificConfig() { }
    public Option<MiniGames.MiniGamesCfg> miniGames => Option<MiniGames.MiniGamesCfg>.None;
    public static NoGameSpecificConfig instance = new NoGameSpecificConfig();
  }
}
