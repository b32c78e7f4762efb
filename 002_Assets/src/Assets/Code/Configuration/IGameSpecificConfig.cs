using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>Settings of one game type, read from the remote config or fixed in code.</summary>
  public interface IGameSpecificConfig {
    /// <summary>None when the game has no mini games.</summary>
    Option<MiniGames.MiniGamesCfg> miniGames { get; }
  }

  /// <summary>A config that is there at once, without waiting for a download.</summary>
  public interface IImmediateConfig {}
}
