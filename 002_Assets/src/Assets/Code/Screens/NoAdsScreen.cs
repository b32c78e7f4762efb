/*
 * Registers a no-ads unlock screen as ScreensEnum.NoAds, reusing the item-unlock screen setup with
 * null as the third base argument.
 */
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens {
  public class NoAdsScreen : ItemUnlockScreen {
    public NoAdsScreen() { }

    public new class Init : ItemUnlockScreen.Init {
      public Init(
        NoAdsScreen backing
      ) : base(
        backing, ScreensEnum.NoAds, null
      ) { }

      /// <summary>
      /// Returns none, so this screen offers no coins view.
      /// </summary>
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.none_; } }
    }
  }
}
