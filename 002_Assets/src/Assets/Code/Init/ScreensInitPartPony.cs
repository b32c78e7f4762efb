using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>Screens part of the Pony game type: the common screens plus the pony's own screen.</summary>
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyCustomizeScreen;

    public ScreensInitPartPony(ScreensInitPartArgs args, PonyCustomizeScreen.Init ponyCustomizeScreen)
      : base(args, new [] { F.lazyLift<IScreen<ScreensEnum>>(ponyCustomizeScreen) }) {
      this.ponyCustomizeScreen = ponyCustomizeScreen;
      // The pony chosen is dressed up before its level is chosen.
      ponyCustomizeScreen.play.onClick.subscribe(tracker, _ => sc.goToNextScreen(screens.levelSelect.strict.value));
    }

    protected override void carChosen(CarsSkinModel car) => sc.goToNextScreen(ponyCustomizeScreen);

    /// <summary>This game type has no shop.</summary>
    protected override Option<ShopDialog> createShopDialog() => F.none_;
  }
}
