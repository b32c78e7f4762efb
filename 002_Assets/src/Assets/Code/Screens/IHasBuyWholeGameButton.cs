using com.beltelor.TLPLib.Components;

namespace Assets.Code.Screens {
  /// <summary>A screen with a button that buys all the game's content.</summary>
  public interface IHasBuyWholeGameButton {
  }
}
