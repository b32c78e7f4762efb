/*
 * Holds the game's configuration sections read from a config tree, and lets remote key values
 * replace a few of them. Each static parser reads one named sub-section with fixed keys, and
 * parser combines their results into one instance. override_ reads four keys from IWelvinorConfigs
 * and passes each result through awr, which logs a failed read and turns it into an empty Option.
 * It then builds a new instance in which only the values that were read successfully differ. That
 * new instance is wrapped in FKRsGameConfig, and the fields of the current instance are never
 * reassigned.
 */
using System;
using System.Linq;
using Assets.Code.MiniGames;
using GenerationAttributes;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using static com.beltelor.TLPLib.Configuration.Config;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Extensions.UIntExts;
using Object = System.Object;

namespace Assets.Code.Configuration {
  [Record(GenerateConstructor.Public)]
  [RecordToString(true, IncludeBaseType = false)]
  [RecordEquals(false)]
  [RecordHashCode(false)]
  [Serializable]
  public partial class FKRsGameCfgData : IEquatable<FKRsGameCfgData> {
    public CarSelectCfg carSelectCfg;
    public GeneralGameSettingsKids generalKids;
    public CoinsSettings coins;
    public LevelFinishRewards levelFinishSettings;
    
    /// <summary>
    /// These three sections are wrapped options. override_ can only change the inner value of a
    /// section that is present, because each change goes through value.map.
    /// </summary>
    public UnityOptionMiniGamesCfg miniGamesCfg;
    public UnityOptionCarCustomizationCfg carCustomizationCfg;
    public UnityOptionLevelCfg levelCfg;

    public FKRsGameConfig override_(IWelvinorConfigs config) {
      // When base_minigames_reward is read, its uint value replaces only the reward amount,
      // converted with toIntClamped; the other three fields are copied. If the mini-games section
      // is empty, the map keeps it empty and the value is dropped. If the read fails, the existing
      // wrapper is reused unchanged.
      var coinsForMiniGameOpt =
        awr(config.parseUInt("base_minigames_reward")).fold(
          () => miniGamesCfg,
          coins => new UnityOptionMiniGamesCfg(
            miniGamesCfg.value.map(opt => new MiniGamesCfg(
              opt.miniGamesButtonType,
              opt.rewardedVideoMonetizationEnabled,
              opt.bannerMonetizationEnabled,
              coins.toIntClamped()
            ))
          )
        );

      var carPartPriceOpt = awr(config.parseUInt("base_car_part_price")).map(v => new BaseCarPartPrice(v));
      // This follows the same pattern as the mini-games override: a successfully read
      // base_car_part_price replaces only the part price, and the other three customization fields
      // are copied from the existing value.
      var carCustomizationOpt = carPartPriceOpt.fold(
        () => carCustomizationCfg,
        price => new UnityOptionCarCustomizationCfg(
          carCustomizationCfg.value.map(opt => new CarCustomizationCfg(
            opt.partUnlocksForAllCarsCfg,
            opt.percentOfCarPartsUnlockedFromGroupByDefault,
            price,
            opt.showCustomizationTutorial
          ))
        )
      );

      var damageMultiplierOpt = awr(config.parseFloat("hero_damage_multiplier")).map(v => new HeroDamageMultiplier(v));
      // The existing LevelCfg is discarded through the underscore parameter and rebuilt around the
      // new multiplier. This loses nothing, because LevelCfg is constructed from that single
      // argument, but it only happens when levelCfg already holds a value.
      var levelCfgOpt = damageMultiplierOpt.fold(
        () => levelCfg,
        damageMultiplier => new UnityOptionLevelCfg(
          levelCfg.value.map(_ => new LevelCfg(new UnityOptionHeroDamageMultiplier(some(damageMultiplier))))
        )
      );

      // free_coins_amount falls back to the locally parsed ad reward when it cannot be read. The
      // lottery, world price and buy-box screens are copied, and the other sections are passed
      // through as they are.
      var data = new FKRsGameCfgData(
        carSelectCfg,
        generalKids,
        new CoinsSettings(coins.lottery,
          coins.worldCoinPrice,
          awr(config.parseInt("free_coins_amount")).map(v => new FreeCoinsForRewardedAd(v)).getOrElse(coins.coinsToGiveForWatchedRewardedAd),
          coins.screensToShowBuyBox
          ),
        levelFinishSettings,
        coinsForMiniGameOpt,
        carCustomizationOpt,
        levelCfgOpt
      );

      return new FKRsGameConfig(data);
    }
    
    #region Parsing
    
    /// <summary>
    /// The arguments follow the constructor's field order. level-settings is read with optGet,
    /// while every other section is read with get.
    /// </summary>
    public static readonly Parser<Object, FKRsGameCfgData> parser =
      configParser.flatMapTry((path, subConfig) => new FKRsGameCfgData(
        subConfig.get("car-select", carSelectCfgParser),
        subConfig.get("general-settings", generalGameSettingsKidsParser),
        subConfig.get("coin-prices", coinsSettingsParser),
        subConfig.get("level-finish-rewards", levelFinishRewardsParser),
        subConfig.get("mini-games", miniGamesCfgParser.opt().map(a => new UnityOptionMiniGamesCfg(a))),
        subConfig.get("car-customization", carCustomizationCfgParser.opt().map(a => new UnityOptionCarCustomizationCfg(a))),
        new UnityOptionLevelCfg(
          subConfig.optGet("level-settings", levelCfgParser)
        )
      ));

    /// <summary>
    /// The three scale floats and two spacing ints describe the car carousel layout, and
    /// items-per-page must parse as an unsigned value.
    /// </summary>
    public static readonly Parser<Object, CarSelectCfg> carSelectCfgParser =
      configParser.flatMapTry((path, cfg) => new CarSelectCfg(
        cfg.getBool("wrap-carousel-around"),
        cfg.getFloat("selected-page-items-scale"),
        cfg.getFloat("adjacent-to-selected-page-items-scale"),
        cfg.getFloat("other-pages-items-scale"),
        cfg.getInt("space-between-selected-and-adjacent-pages"),
        cfg.getInt("space-between-other-pages"),
        cfg.getUInt("items-per-page"),
        cfg.get("new-car-unlocking", NewCarUnlockingModelCfg.parser)
        ));

    public static readonly Parser<Object, GeneralGameSettingsKids> generalGameSettingsKidsParser =
      configParser.flatMapTry((path, cfg) =>
        new GeneralGameSettingsKids(
          cfg.getFloat("world-unlock-duration-seconds"),
          cfg.getBool("day-unlocks")
        ));

    /// <summary>
    /// The two lottery prices are grouped into CoinsSettings.Lottery. The screens list is parsed
    /// item by item with GameConfigCommon.screensParser and then converted to an array.
    /// </summary>
    public static readonly Parser<Object, CoinsSettings> coinsSettingsParser =
      configParser.flatMapTry((path, cfg) =>
      new CoinsSettings(
        new CoinsSettings.Lottery(
          cfg.getInt("lottery-price"),
          cfg.getInt("lottery-additional-car-price")
        ),
        cfg.getInt("unlock-world-coin-price"),
        new FreeCoinsForRewardedAd(cfg.getInt("coins-to-give-for-watched-rewarded-ad")),
        cfg.getList("screens-to-show-buy-lottery-box-button", GameConfigCommon.screensParser).ToArray()
      ));

    /// <summary>
    /// guaranteed-car-win-after-x-plays is read as a list of unsigned ints. The random coin range
    /// is read with getFRange, and the cooldown uses Duration's own parser.
    /// </summary>
    public static readonly Parser<Object, LevelFinishRewards> levelFinishRewardsParser =
      configParser.flatMapTry((path, cfg) =>
        new LevelFinishRewards(
          cfg.getFloat("base-car-win-chance"),
          cfg.getList("guaranteed-car-win-after-x-plays", uintParser).ToArray(),
          cfg.getFloat("coins-per-travelled-meter"),
          cfg.getFRange("coins-earned-random-range"),
          cfg.get("finish-reward-cooldown-duration", Duration.configParser)
        ));
    
    public static readonly Parser<Object, MiniGamesCfg> miniGamesCfgParser =
      configParser.flatMapTry((path, cfg) =>
      new MiniGamesCfg(
        cfg.get("button-type", miniGamesButtonTypeParser),
        cfg.getBool("rewarded-video-monetization-enabled"),
        cfg.getBool("banner-monetization-enabled"),
        cfg.getInt("coins-for-winning")
      ));

    /// <summary>
    /// Matching is exact and case-sensitive. For example, "large-and-world" gives
    /// StartScreenLargeAndWorldSelect, while "Large" or any unlisted string gives None.
    /// </summary>
    static readonly Parser<Object, MiniGamesCfg.MiniGamesButtonType> miniGamesButtonTypeParser =
      stringParser.flatMap((path, s) =>
        s == "small" ? some(MiniGamesCfg.MiniGamesButtonType.StartScreenSmall) :
        s == "large" ? some(MiniGamesCfg.MiniGamesButtonType.StartScreenLarge) :
        s == "small-and-world" ? some(MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect) :
        s == "large-and-world" ? some(MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect) :
        s == "world-only" ? some(MiniGamesCfg.MiniGamesButtonType.WorldSelectOnly) :
        Option<MiniGamesCfg.MiniGamesButtonType>.None
      );

    /// <summary>
    /// The default-unlock percentage is paired with a maximum count of default-unlocked parts, and
    /// both are read into one value.
    /// </summary>
    public static readonly Parser<Object, CarCustomizationCfg> carCustomizationCfgParser =
      configParser.flatMapTry((path, cfg) =>
        new CarCustomizationCfg(
          new PartUnlocksForAllCarsCfg(cfg.getBool("part-unlocks-for-all-cars")),
          new PercentOfCarPartsUnlockedFromGroupByDefault(cfg.getFloat("percent-of-car-parts-unlocked-by-default"), 
            cfg.getUInt("maximum-count-of-unlocked-car-parts-by-default")),
          new BaseCarPartPrice(cfg.getUInt("base-part-coin-price")),
          cfg.getBool("show-tutorial")
        ));
    
    /// <summary>
    /// rightValue discards the Left of eitherFloat, so an unreadable multiplier becomes an empty
    /// option instead of an error, and nothing is logged.
    /// </summary>
    public static readonly Parser<Object, LevelCfg> levelCfgParser =
      configParser.flatMapTry((path, cfg) =>
        new LevelCfg(
          new UnityOptionHeroDamageMultiplier(cfg.eitherFloat("hero-damage-multiplier").rightValue.map(a => new HeroDamageMultiplier(a)))
        )
      );
    
    #endregion
    
    /// <summary>
    /// A Left message is written to Log.d as an error and becomes None, while a Right value becomes
    /// Some. Every remote read in override_ goes through this method, so each failed read is logged
    /// and then falls back to the parsed value.
    /// </summary>
    internal static Option<A> awr<A>(Either<string, A> either) {
      return either.fold(
        s => {
          Log.d.error(s);
          return Option<A>.None;
        },
        val => val.some()
      );
    }
  }
}
