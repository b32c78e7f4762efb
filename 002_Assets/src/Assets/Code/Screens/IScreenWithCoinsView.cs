using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>A screen that shows the player's coins (and maybe experience and premium currency).</summary>
  public interface IScreenWithCoinsView {
    IRxVal<bool> coinsViewEnabled { get; }
    IRxVal<bool> expViewEnabled { get; }
    IRxVal<bool> premiumCurrencyViewEnabled { get; }
  }
}
