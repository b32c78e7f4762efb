/*
 * A serializable group of a game's currency assets, filled in the Unity inspector and read through
 * getters. The coins module and the shop, daily-rewards, lottery and buy-box prefabs are plain
 * required fields. The premium currency module and its level data are wrapped in UnityOption, so a
 * game can leave them out.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Shop;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// The currencies of a game and what is bought with them: coins and, optionally, premium
  /// currency, the shop, daily rewards and the lottery.
  /// </summary>
  [Serializable]
  public class CurrencyModule {
    /// <summary>
    /// Non-generic TagPrefab subclasses let Unity serialize a prefab reference typed to each screen
    /// or button.
    /// </summary>
    [Serializable] public class ShopDialogPrefab : TagPrefab<ShopDialogBinding> {}
    [Serializable] public class DailyRewardsPrefab : TagPrefab<DailyRewards> {}
    [Serializable] public class LotteryScreenPrefab : TagPrefab<LotteryScreen> {}
    [Serializable] public class LotteryButtonPrefab : TagPrefab<BuyBoxButton> {}
    [Serializable] public class BuyBoxScreenPrefab : TagPrefab<BuyBoxScreen> {}
    /// <summary>
    /// Option wrappers for the premium currency parts, empty when the game has no premium currency.
    /// </summary>
    [Serializable] public class PremiumCurrencyModuleOption : UnityOption<VirtualPremiumCurrencyModule> {}
    [Serializable] public class LevelPremiumCurrencyDataOption : UnityOption<LevelPremiumCurrencyData> {}

    /// <summary>
    /// Every field is set in the inspector, and NotNull marks the references callers expect to be
    /// present.
    /// </summary>
    [SerializeField, NotNull] VirtualCoinsModule _coinsModule;
    [SerializeField, NotNull] PremiumCurrencyModuleOption _premiumCurrencyModuleOpt;
    [SerializeField, NotNull] ShopDialogPrefab _shopDialog;
    [SerializeField, NotNull] DailyRewardsPrefab _dailyRewards;
    [SerializeField, NotNull] LotteryScreenPrefab _lotteryScreen;
    [SerializeField, NotNull] LotteryButtonPrefab _lotteryButton;
    [SerializeField, NotNull] BuyBoxScreenPrefab _buyBoxScreen;
    [SerializeField, NotNull] LevelCoinsData _levelCoinsData;
    [SerializeField, NotNull] LevelPremiumCurrencyDataOption _levelPremiumCurrencyDataOpt;

    public VirtualCoinsModule coinsModule => _coinsModule;
    /// <summary>
    /// The optional parts are exposed as the base UnityOption type, so callers do not depend on the
    /// wrapper subclasses.
    /// </summary>
    public UnityOption<VirtualPremiumCurrencyModule> premiumCurrencyModuleOpt => _premiumCurrencyModuleOpt;
    public ShopDialogPrefab shopDialog => _shopDialog;
    public DailyRewardsPrefab dailyRewards => _dailyRewards;
    public LotteryScreenPrefab lotteryScreen => _lotteryScreen;
    public LotteryButtonPrefab lotteryButton => _lotteryButton;
    public BuyBoxScreenPrefab buyBoxScreen => _buyBoxScreen;
    public LevelCoinsData levelCoinsData => _levelCoinsData;
    public UnityOption<LevelPremiumCurrencyData> levelPremiumCurrencyDataOpt => _levelPremiumCurrencyDataOpt;
  }
}
