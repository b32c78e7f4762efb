/*
 * Screen for unlocking a world, which adds a buy-with-coins button and a coin-price label to the
 * ad-enabled unlock screen. It also exposes itself as a coins view. On entering, the base first
 * sets up ad availability; then this screen reads the currently selected world and, if it has
 * purchase info, starts the one-item price wait.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : ItemUnlockScreenWithAds {
    [SerializeField] UIClickForwarder _buyWithCoins;
    [SerializeField] Text _coinPrice;

    public new class Init : ItemUnlockScreenWithAds.Init, IScreenWithCoinsView {
      readonly WorldUnlockScreen backing;
      readonly IRxVal<WorldModel> selectedWorld;

      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some((IScreenWithCoinsView) this);

      public Init(
        WorldUnlockScreen backing, RewardedAds ads, LORVARELAnalytics analytics,
        IRxVal<WorldModel> selectedWorld
      ) : base(backing, ads, analytics, ScreensEnum.WorldUnlock) {
        this.backing = backing;
        this.selectedWorld = selectedWorld;
      }

      public UIClickForwarder buyWithCoins => backing._buyWithCoins;
      public Text coinPrice => backing._coinPrice;

      public override bool hasActiveButtons =>
        base.hasActiveButtons || buyWithCoins.gameObject.activeSelf;

      public override void onEnter() {
        base.onEnter();
        
        // The selected world is read once per entry, so a change while the screen is open does not
        // update the price. A world without purchase info leaves the buy button hidden.
        foreach (var purchase in selectedWorld.value.purchaseInfoOpt)
          setItemPrice(purchase);
      }

      public override GameObject gameObject => backing.gameObject;

      /// <summary>
      /// These are fixed values: the coins view is on, and the experience and premium-currency
      /// views are off.
      /// </summary>
      public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
      public IRxVal<bool> expViewEnabled => RxVal.cached(false);
      public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);
    }
  }
}
