/*
 * Serializable mini-game settings: whether rewarded-video and banner monetization are on, where
 * the mini-game buttons appear, and the coin reward for winning. The private constructor keeps the
 * field defaults: both monetization flags true, a small start-screen button plus world select, and
 * 10 coins. defaultCfg is built from that constructor. The extension methods turn the button
 * placement into show or hide decisions for each screen.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.MiniGames {
  [Serializable]
  public class MiniGamesCfg {
    /// <summary>
    /// This is true when either kind of monetization is on. For example, rewarded off and banner on
    /// still gives true.
    /// </summary>
    public bool monetizationEnabled => _rewardedVideoMonetizationEnabled || _bannerMonetizationEnabled;

    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field names when the renamed fields
    /// are loaded.
    /// </summary>
    [SerializeField, FormerlySerializedAs("bannerMonetizationEnabled")] bool _bannerMonetizationEnabled = true;
    [SerializeField, FormerlySerializedAs("miniGamesButtonType")]
    MiniGamesButtonType _miniGamesButtonType = MiniGamesButtonType.StartScreenSmallAndWorldSelect;
    [SerializeField, FormerlySerializedAs("rewardedVideoMonetizationEnabled")] bool _rewardedVideoMonetizationEnabled = true;
    [SerializeField] int _coinsForWinning = 10;
    MiniGamesCfg() {}

    public MiniGamesCfg(
      MiniGamesButtonType miniGamesButtonType, bool rewardedVideoMonetizationEnabled,
      bool bannerMonetizationEnabled, int coinsForWinning
    ) {
      _miniGamesButtonType = miniGamesButtonType;
      _rewardedVideoMonetizationEnabled = rewardedVideoMonetizationEnabled;
      _bannerMonetizationEnabled = bannerMonetizationEnabled;
      _coinsForWinning = coinsForWinning;
    }

    public bool bannerMonetizationEnabled => _bannerMonetizationEnabled;
    public MiniGamesButtonType miniGamesButtonType => _miniGamesButtonType;
    public bool rewardedVideoMonetizationEnabled => _rewardedVideoMonetizationEnabled;
    public int coinsForWinning => _coinsForWinning;

    public enum MiniGamesButtonType : byte {
      StartScreenSmall, StartScreenLarge, StartScreenSmallAndWorldSelect, StartScreenLargeAndWorldSelect,
      WorldSelectOnly
    }

    public static class MiniGamesButtonType_ {
      /// <summary>
      /// The placement is stored as a single byte and read back by a cast. A byte such as 7, which
      /// lies outside the five members, still reads as Some, and every extension check then returns
      /// false for it.
      /// </summary>
      public static readonly ISerializedRW<MiniGamesButtonType> rw =
        SerializedRW.map(SerializedRW.byte_, b => ((MiniGamesButtonType) b).some(), a => (byte) a); 
    }

    public static readonly MiniGamesCfg defaultCfg = new MiniGamesCfg();
  }

  public static class MiniGamesCfgExts {
    public static bool showStartScreenSmallButton
      (this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmall ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect;

    public static bool showStartScreenLargeButton
      (this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLarge ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect;

    /// <summary>
    /// WorldSelectOnly shows only here. StartScreenSmall and StartScreenLarge on their own never
    /// show in world select.
    /// </summary>
    public static bool showInWorldSelect
      (this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.WorldSelectOnly;
  }
}
