/*
 * Reads the common game configuration from a config tree into one immutable value built from
 * nested settings structs. Each section has its own static parser, composed from the library's
 * base parsers with flatMap and flatMapTry. The top-level parser reads every section by key with
 * its section parser and passes the results to the constructor. Two entries are read through opt
 * and end up as options. A/B test capability names from config are mapped to an enum, and the
 * analytics parser uses that mapping to decide whether the experiment name is kept.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.AdNetworks;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using Assets.Code.GameType;
using static com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  /// <summary>
  /// These are the capabilities this build can recognise in config. Their config spellings are the
  /// kebab-case strings in the parse method below, not these identifiers.
  /// </summary>
  public enum ABTestCapability: byte {
    fps, rewardedAdRequiredToWinCar, subscriptionCountdownTime, subscriptionPitchText,
    miniGamesButton, miniGamesMonetization, subscriptionKeyMovementType, fallbackBanners,
    carCustomization, percentOfCarPartsUnlockedFromGroup, customizationTutorial,
    coinsForRewardedAd, nextWorldUnlockMode, worldsDisplayMode
  }

  public static class ABTestCapability_ {
    /// <summary>
    /// Matches each config name to its enum member by exact, case-sensitive comparison. Anything
    /// else, including null or a name that differs only in case, gives None. A new enum member
    /// needs its own branch here, or it can never be parsed from config.
    /// </summary>
    public static Option<ABTestCapability> parse(string s) => 
      s == "fps" ? ABTestCapability.fps.some() :
      s == "rewarded-ad-required-to-win-a-car" ? ABTestCapability.rewardedAdRequiredToWinCar.some() :
      s == "subscription-countdown-time" ? ABTestCapability.subscriptionCountdownTime.some() :
      s == "subscription-pitch-text" ? ABTestCapability.subscriptionPitchText.some() :
      s == "mini-games-button" ? ABTestCapability.miniGamesButton.some() :
      s == "mini-games-monetization" ? ABTestCapability.miniGamesMonetization.some() :
      s == "subscription-key-movement-type" ? ABTestCapability.subscriptionKeyMovementType.some() :
      s == "fallback-banners" ? ABTestCapability.fallbackBanners.some() :
      s == "car-customization" ? ABTestCapability.carCustomization.some() :
      s == "percent-of-car-parts-unlocked-from-group" ? ABTestCapability.percentOfCarPartsUnlockedFromGroup.some() :
      s == "customization-tutorial" ? ABTestCapability.customizationTutorial.some() :
      s == "coins-for-rewarded-ad" ? ABTestCapability.coinsForRewardedAd.some() :
      s == "next-world-unlock-mode" ? ABTestCapability.nextWorldUnlockMode.some() :
      s == "worlds-display-mode" ? ABTestCapability.worldsDisplayMode.some() :
      Option<ABTestCapability>.None;
  }
    
  public struct GameConfigCommon : IEquatable<GameConfigCommon> {
    /// <summary>
    /// This static version metadata is not part of equality, hashing or ToString.
    /// </summary>
    public static readonly CfgSubVer subversion = new CfgSubVer(3);
    public const int version = 1;

    public readonly RateUsData rateUs;
    public readonly SubscriptionData subscriptionData;
    public readonly GeneralGameSettings general;
    public readonly InitGameSettings init;
    public readonly int targetFPS;
    public readonly AnalyticsData analytics;
    public readonly bool rewardedAdRequiredToWinCar;
    public readonly bool useAccelerometerToMoveSubscriptionKey;
    public readonly bool subscriptionUIEnabled;
    /// <summary>
    /// Built in the parser below by wrapping the optional bool read from
    /// 'unlock-next-world-upon-finishing'. When that option is None, this field is None too.
    /// </summary>
    public readonly Option<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> unlockNextWorldUponFinishingLastLevelOfCurrentWorld;
    public readonly Option<WorldsDisplayMode> worldsDisplayMode;

    public GameConfigCommon(
      RateUsData rateUs, SubscriptionData subscriptionData, GeneralGameSettings general,
      InitGameSettings init, int targetFPS, AnalyticsData analytics, bool rewardedAdRequiredToWinCar,
      bool useAccelerometerToMoveSubscriptionKey, bool subscriptionUIEnabled,
      Option<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> unlockNextWorldUponFinishingLastLevelOfCurrentWorld,
      Option<WorldsDisplayMode> worldsDisplayMode
    ) {
      this.rateUs = rateUs;
      this.subscriptionData = subscriptionData;
      this.general = general;
      this.init = init;
      this.targetFPS = targetFPS;
      this.analytics = analytics;
      this.rewardedAdRequiredToWinCar = rewardedAdRequiredToWinCar;
      this.useAccelerometerToMoveSubscriptionKey = useAccelerometerToMoveSubscriptionKey;
      this.subscriptionUIEnabled = subscriptionUIEnabled;
      this.unlockNextWorldUponFinishingLastLevelOfCurrentWorld = unlockNextWorldUponFinishingLastLevelOfCurrentWorld;
      this.worldsDisplayMode = worldsDisplayMode;
    }

    public override string ToString() =>
      $"{GetType().Name}(rateUs: {rateUs}, subscriptionData: {subscriptionData}, general: {general}, " +
      $"init: {init}, targetFPS: {targetFPS}, analytics: {analytics}, " +
      $"rewardedAdRequiredToWinCar: {rewardedAdRequiredToWinCar}, " +
      $"useAccelerometerToMoveSubscriptionKey: {useAccelerometerToMoveSubscriptionKey}, " +
      $"subscriptionUIEnabled: {subscriptionUIEnabled}, " +
      $"unlockNextWorldUponFinishingLastLevelOfCurrentWorld: {unlockNextWorldUponFinishingLastLevelOfCurrentWorld}, " +
      $"worldsDisplayMode: {worldsDisplayMode})";

    /// <summary>
    /// Folds each field in declaration order as result * 397 XOR field hash, and unchecked lets the
    /// multiply wrap around. Because the seed is 0, the first field's hash passes through
    /// unchanged. Any field compared in Equals has to be folded in here as well, so that equal
    /// values keep equal hashes.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var result = 0;
        result = (result * 397) ^ rateUs.GetHashCode();
        result = (result * 397) ^ subscriptionData.GetHashCode();
        result = (result * 397) ^ general.GetHashCode();
        result = (result * 397) ^ init.GetHashCode();
        result = (result * 397) ^ targetFPS;
        result = (result * 397) ^ analytics.GetHashCode();
        result = (result * 397) ^ rewardedAdRequiredToWinCar.GetHashCode();
        result = (result * 397) ^ useAccelerometerToMoveSubscriptionKey.GetHashCode();
        result = (result * 397) ^ subscriptionUIEnabled.GetHashCode();
        result = (result * 397) ^ unlockNextWorldUponFinishingLastLevelOfCurrentWorld.GetHashCode();
        result = (result * 397) ^ worldsDisplayMode.GetHashCode();
        return result;
      }
    }

    /// <summary>
    /// Compares all eleven instance fields, short-circuiting at the first field that differs.
    /// </summary>
    public bool Equals(GameConfigCommon other) =>
      rateUs.Equals(other.rateUs)
      && subscriptionData.Equals(other.subscriptionData)
      && general.Equals(other.general)
      && init.Equals(other.init)
      && targetFPS == other.targetFPS
      && analytics.Equals(other.analytics)
      && rewardedAdRequiredToWinCar.Equals(other.rewardedAdRequiredToWinCar)
      && useAccelerometerToMoveSubscriptionKey.Equals(other.useAccelerometerToMoveSubscriptionKey)
      && subscriptionUIEnabled.Equals(other.subscriptionUIEnabled)
      && unlockNextWorldUponFinishingLastLevelOfCurrentWorld.Equals(other.unlockNextWorldUponFinishingLastLevelOfCurrentWorld)
      && worldsDisplayMode.Equals(other.worldsDisplayMode);

    /// <summary>
    /// Null and boxed values of any other type give false. A boxed GameConfigCommon is unboxed and
    /// compared field by field.
    /// </summary>
    public override bool Equals(object obj) =>
      ReferenceEquals(null, obj) ? false : obj is GameConfigCommon && Equals((GameConfigCommon) obj);

    public static bool operator ==(GameConfigCommon left, GameConfigCommon right) => left.Equals(right);

    public static bool operator !=(GameConfigCommon left, GameConfigCommon right) => !left.Equals(right);

    /// <summary>
    /// Turns a string into a ScreensEnum through parseScreensEnum, whose Option result decides the
    /// outcome of this parser.
    /// </summary>
    public static readonly Parser<string, ScreensEnum> screensKeyParser =
      idParser<string>().flatMap((path, s) => s.parseScreensEnum());

    /// <summary>
    /// Requires the raw config node to be a string and then applies screensKeyParser to it. It is
    /// used both for the banner screen list and for the keys of the offerwall dictionary.
    /// </summary>
    public static readonly Parser<object, ScreensEnum> screensParser =
      stringParser.flatMapParser(screensKeyParser);

    /// <summary>
    /// Reads 'delay-time' as a float number of seconds; for example, 2.5 becomes a 2.5-second
    /// Duration.
    /// </summary>
    public static readonly Parser<object, RateUsData> rateUsParser =
      configParser.flatMapTry((path, cfg) => new RateUsData(
        Duration.fromSeconds(cfg.getFloat("delay-time"))
      ));

    /// <summary>
    /// 'countdown-time' goes through Duration's own config parser, so its accepted format is set by
    /// that parser, not by a plain float read.
    /// </summary>
    public static readonly Parser<object, SubscriptionData> subscriptionParser =
      configParser.flatMapTry((path, cfg) => new SubscriptionData(
        cfg.get("countdown-time", Duration.configParser),
        cfg.getBool("pitch-text-variant-is-a")
      )
    );

    /// <summary>
    /// Keeps the experiment name only if it is non-empty and every entry in
    /// 'required-ab-test-capabilities' names a known capability. A single unknown entry turns the
    /// whole name into None. For example, a list of fps and car-customization keeps the name, but
    /// adding one unrecognised entry drops it. All stops at the first failing entry, so any later
    /// unknown entries are not logged. An empty list passes All, so the name is kept.
    /// </summary>
    public static readonly Parser<object, AnalyticsData> analyticsParser = configParser.flatMapTry(
      (path, cfg) => new AnalyticsData(
        cfg.getString("experiment-name")
            .nonEmptyOpt(false)
            .filter(_ =>
              cfg.getList("required-ab-test-capabilities", stringParser).All(s => {
                  var r = ABTestCapability_.parse(s);

                  // Checking isDebug first avoids building the interpolated message when debug
                  // logging is off.
                  if (r.isNone && Log.d.isDebug()) {
                    Log.d.debug($"Unknown A/B test capability: '{s}', skipping.");
                  }

                  return r.isSome;
              })
            )
      )
    );

    /// <summary>
    /// Reads the two level-load counts as unsigned integers and passes them in the order the
    /// InitGameSettings constructor takes them.
    /// </summary>
    public static readonly Parser<object, InitGameSettings> initGameSettingsParser = configParser.flatMapTry(
      (path, cfg) =>
        new InitGameSettings(
          cfg.getUInt("lorvarel-config-at-nth-level-load"),
          cfg.getUInt("lorvarel-ads-at-nth-level-load")
        )
      );

    /// <summary>
    /// Reads every section under its own key with its section parser. The body runs inside
    /// flatMapTry, so errors thrown by a get are left to that wrapper rather than handled here.
    /// </summary>
    public static readonly Parser<object, GameConfigCommon> parser = configParser.flatMapTry(
      (path, cfg) => {
        var rateUs = cfg.get("rate-us", rateUsParser);
        var subscriptionData = cfg.get("subscriptions", subscriptionParser);
        var generalGameSettings = cfg.get("general-settings", generalGameSettingsParser);
        var initGameSettings = cfg.get("init", initGameSettingsParser);
        var targetFPS = cfg.getInt("target-fps");
        var analytics = cfg.get("analytics", analyticsParser);
        var rewardedAdRequiredToWinCar = cfg.getBool("rewarded-ad-required-to-win-a-car");
        var useAccelerometerToMoveSubscriptionKey =
          cfg.getBool("use-accelerometer-to-move-subscription-key");
        var subscriptionUIEnabled = cfg.getBool("subscription-ui-enabled");
        // The bool is optional. The wrapper type is created only when a value is present, through
        // the map call below.
        var to = cfg.get("unlock-next-world-upon-finishing", opt(boolParser));
        return new GameConfigCommon(
          rateUs, subscriptionData, generalGameSettings, initGameSettings, targetFPS, analytics, rewardedAdRequiredToWinCar,
          useAccelerometerToMoveSubscriptionKey, subscriptionUIEnabled,
          to.map(a => new UnlockNextWorldUponFinishingLastLevelOfCurrentWorld(a)),
          cfg.get("worlds-display-mode", opt(WorldsDisplayMode_.parser))
        );
      }
    );

    /// <summary>
    /// Static fields initialise in textual order. This parser and the ones after it are referenced
    /// by earlier parsers only inside lambdas, which run at parse time after every field is set. A
    /// direct reference outside a lambda to a field declared later would still read null. Because
    /// 'show-banner-screens' becomes an immutable set, duplicate screens collapse into one entry.
    /// </summary>
    public static readonly Parser<object, GeneralGameSettings> generalGameSettingsParser =
      configParser.flatMapTry((path, cfg) => new GeneralGameSettings(
        cfg.getBool("always-refresh-banner"),
        cfg.getList("show-banner-screens", screensParser).ToImmutableHashSet(),
        cfg.getDict("show-offerwall-screens", screensParser, showOfferwallScreenParser),
        cfg.getBool("start-screen.more-games-enabled"),
        cfg.getBool("start-screen.rate-us-enabled")
      ));

    /// <summary>
    /// Maps each ad network key, parsed by AdNetwork_.cfgParser, to the ban mode given as its
    /// value.
    /// </summary>
    public static readonly Parser<object, ShowOfferwallScreenOpts> showOfferwallScreenParser =
      configParser.flatMapTry((path, cfg) => new ShowOfferwallScreenOpts(
        cfg.getDict("banned-ad-networks", AdNetwork_.cfgParser, banModeParser)
      ));

    /// <summary>
    /// Accepts exactly three lowercase strings; any other string yields None.
    /// </summary>
    public static readonly Parser<object, ShowOfferwallScreenOpts.BanMode> banModeParser =
      stringParser.flatMap((path, s) =>
        s == "game-handled" ? ShowOfferwallScreenOpts.BanMode.GameHandled.some() :
        s == "sdk-handled" ? ShowOfferwallScreenOpts.BanMode.SDKHandled.some() :
        s == "both" ? ShowOfferwallScreenOpts.BanMode.Both.some() :
        Option<ShowOfferwallScreenOpts.BanMode>.None
      );
  }
}
