using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>Screens part of the Pony game type: the common screens plus the pony's own screen.</summary>
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyCustomizeScreen;

    public ScreensInitPartPony(ScreensInitPartArgs args, PonyCustomizeScreen.Init ponyCustomizeScreen)
      : base(args, new [] { F.lazyLift<IScreen<ScreensEnum>>(ponyCustomizeScreen) }) {
      this.ponyCustomizeScreen = ponyCustomizeScreen;
    }

    /// <summary>This game type has no shop.</summary>
    protected override Option<ShopDialog> createShopDialog() => F.none_;
  }
}
