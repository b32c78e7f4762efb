using System;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Shop;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  public abstract partial class ScreensInitPart {
    /// <summary>Makes the shop's dialog on the given screen, under the given parent.</summary>
    public delegate ShopDialogBinding.Init ShopDialog(
      IScreen<ScreensEnum> screen, Transform parent,
      Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess
    );

    /// <summary>
    /// Puts the mini games' world button under the given parent; gives the button and the
    /// subscription of its click, which opens the mini games.
    /// </summary>
    public delegate Tpl<MiniGamesWorldButton, ISubscription> CreateMiniGamesWorldFn(Transform parent);

    /// <summary>The game type's coins, if it has them.</summary>
    protected virtual Option<VirtualCoinsModule.Init> maybeCoinsModuleOpt => F.none_;
    protected virtual Option<VirtualPremiumCurrencyModule.Init> maybePremiumCurrencyModuleOpt => F.none_;
    protected virtual Option<LevelUpModule.Init> levelUpModule => F.none_;
    /// <summary>The game type's own screen of the type that a screen event names, where it has one.</summary>
    protected virtual Option<GameUsableScreen> gameTypeScreen(ScreensEnum screenType) => F.none_;

    Option<CreateMiniGamesWorldFn> createMinigamesWorld => miniGamesOpt.map<CreateMiniGamesWorldFn>(
      miniGames => parent => {
        var button = miniGames.data.buttonPrefabWorld.clone(parent: parent);
        var clicks = button.clickForwarder.onClick.subscribe(tracker, _ => sc.goToNextScreen(miniGames.init.strict));
        return F.t(button, clicks);
      }
    );
  }
}
