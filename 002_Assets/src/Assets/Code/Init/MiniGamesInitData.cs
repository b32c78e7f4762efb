using Assets.Code.MiniGames;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>Mini games that this start runs: their data, their screen and their config.</summary>
  public class MiniGamesInitData {
    public readonly MiniGamesData data;
    public readonly LazyVal<MiniGamesScreen.Init> init;
    public readonly MiniGamesCfg cfg;

    public MiniGamesInitData(MiniGamesData data, LazyVal<MiniGamesScreen.Init> init, MiniGamesCfg cfg) {
      this.data = data;
      this.init = init;
      this.cfg = cfg;
    }

    public override string ToString() =>
      $"{nameof(MiniGamesInitData)}({nameof(data)}: {data}, {nameof(cfg)}: {cfg})";
  }
}
