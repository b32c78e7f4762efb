using com.beltelor.TLPLib.Components;

namespace Assets.Code.Screens {
  /// <summary>A screen with a button that buys all the game's content.</summary>
  public interface IHasBuyWholeGameButton {
    UIClickForwarder buyAllContent { get; }
    bool buyAllContentActive { get; set; }
    /// <summary>Whether the button shows the store price.</summary>
    bool buyAllContentHasPrice { get; }
  }
}
