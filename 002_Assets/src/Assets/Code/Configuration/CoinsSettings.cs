/*
 * Plain configuration records for coin prices, level-finish rewards, car customization, rate-us
 * prompts, subscriptions and init timing, plus a string parser for the worlds display mode. Most
 * are value structs marked Serializable, so Unity can fill their public or SerializeField fields.
 * RateUsData, SubscriptionData and InitGameSettings instead hold readonly fields that are set only
 * through a constructor. LevelFinishRewards writes its own constructor and ToString rather than
 * carrying generation attributes.
 */
using System;
using Assets.Code.Screens.enums;
using GenerationAttributes;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  [Serializable, GenConstructor, GenEquals, GenToString, GenGetHashCode]
  public partial struct CoinsSettings {
    [Serializable, GenConstructor, GenEquals, GenGetHashCode, GenToString]
    public partial struct Lottery {
      public int boxPrice, additionalCarPrice;
    }
    public Lottery lottery;
    public int worldCoinPrice;
    public FreeCoinsForRewardedAd coinsToGiveForWatchedRewardedAd;
    /// <summary>
    /// The array form lets Unity serialize this list of enum values in the inspector.
    /// </summary>
    public ScreensEnum[] screensToShowBuyBox; 
  }

  [Serializable]
  public partial struct LevelFinishRewards {
    /// 0 to 1
    public float baseCarWinningChance;
    public float coinsPerUnit;
    public FRange randomBar;
    public uint[] guaranteedCarWinningAfter;
    public Duration finishRewardedCooldown;

    /// <summary>
    /// Parameter order differs from field declaration order, with guaranteedCarWinningAfter second
    /// here, so positional callers must follow this order and not the field list.
    /// </summary>
    public LevelFinishRewards(float baseCarWinningChance, uint[] guaranteedCarWinningAfter, float coinsPerUnit, FRange randomBar, Duration finishRewardedCooldown) {
      this.baseCarWinningChance = baseCarWinningChance;
      this.guaranteedCarWinningAfter = guaranteedCarWinningAfter; 
      this.coinsPerUnit = coinsPerUnit;
      this.randomBar = randomBar;
      this.finishRewardedCooldown = finishRewardedCooldown;
    }

    public override string ToString() =>
      $"{nameof(LevelFinishRewards)}[" +
      $"{nameof(baseCarWinningChance)}: {baseCarWinningChance}, " +
      $"{nameof(guaranteedCarWinningAfter)}: {guaranteedCarWinningAfter}, " +
      $"{nameof(coinsPerUnit)}: {coinsPerUnit}, " +
      $"{nameof(randomBar)}: {randomBar}, " +
      $"{nameof(finishRewardedCooldown)}: {finishRewardedCooldown}, " +
      "]";
  }

  [Serializable, GenConstructor, GenEquals, GenToString, GenGetHashCode]
  public partial struct PartUnlocksForAllCarsCfg {
    public bool value;
  }

  [Serializable, GenConstructor, GenEquals, GenToString, GenGetHashCode]
  public partial struct PercentOfCarPartsUnlockedFromGroupByDefault {
    public float value;
    public uint maxCarPartsUnlocked;
  }

  [Serializable, GenConstructor, GenEquals, GenToString, GenGetHashCode]
  public partial struct BaseCarPartPrice {
    /// <summary>
    /// A private field marked SerializeField, so Unity stores and edits it while code only reads it
    /// through the value property below.
    /// </summary>
    [UnityEngine.SerializeField] uint _value;
    public uint value => _value;
  }

  [Serializable, GenConstructor, GenEquals, GenToString, GenGetHashCode]
  public partial struct CarCustomizationCfg {
    public PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg;
    public PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault;
    public BaseCarPartPrice baseCoinPrice;
    public bool showCustomizationTutorial;
  }
  
  [GenEquals, GenGetHashCode, GenConstructor, GenToString]
  public partial struct RateUsData {
    /// <summary>
    /// Readonly fields fix the value once the struct is constructed, and Unity's serializer does
    /// not write readonly fields.
    /// </summary>
    public readonly Duration delayTime;
  }

  [GenEquals, GenGetHashCode, GenConstructor, GenToString]
  public partial struct SubscriptionData {
    public readonly Duration countdownTime;
    public readonly bool pitchTextVariantIsA;
  }

  [GenEquals, GenGetHashCode, GenConstructor, GenToString]
  public partial struct InitGameSettings {
    /** Config will be initialized at [n]th load of the level state. */
    public readonly uint initLORVARELConfigAtNthLevelLoad;
    /** LORVAREL ads will be initialized at [n]th load of the level state. */
    public readonly uint initLORVARELAdsAtNthLevelLoad;
  }

  public static class WorldsDisplayMode_ {
    /// <summary>
    /// Maps each exact, case-sensitive name to its WorldsDisplayMode, so any other text, such as
    /// "onlya", yields none.
    /// </summary>
    static Option<WorldsDisplayMode> parse(string s) {
      switch (s) {
        case "OnlyA": return WorldsDisplayMode.OnlyA.some();
        case "OnlyB": return WorldsDisplayMode.OnlyB.some();
        case "AThenB": return WorldsDisplayMode.AThenB.some();
        case "BThenA": return WorldsDisplayMode.BThenA.some();
        case "AThenBUnlocked": return WorldsDisplayMode.AThenBUnlocked.some();
        case "BThenAUnlocked": return WorldsDisplayMode.BThenAUnlocked.some();
        default: return F.none_;
      }
    }

    /// <summary>
    /// Reads the raw value as a string first and then passes it through parse, so a config value of
    /// "AThenB" becomes WorldsDisplayMode.AThenB and an unknown name yields no mode.
    /// </summary>
    public static readonly Config.Parser<object, WorldsDisplayMode> parser =
      Config.stringParser.flatMap(parse);
  }
}
