/*
 * Immutable settings holders and error types for game configuration. The ad network settings are
 * readonly structs that only store their constructor arguments and print them in ToString.
 * LinksCfg reads its link strings from an IConfig when it is constructed. ConfigReadingError and
 * ConfigParsingError present a failed key lookup or a failed parse as an ApplyError with a message
 * and key-value extras.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using UnityEngine.UI;
using CTX = com.beltelor.ObroVia.Configuration.RewardedCfg;

namespace com.beltelor.ObroVia.Configuration {
  public struct RewardedCfg {
    public readonly AdWaterfallConfig waterfallConfig;

    public RewardedCfg(AdWaterfallConfig waterfallConfig) {
      this.waterfallConfig = waterfallConfig;
    }
  
    public override string ToString() => $"{GetType().Name}[{nameof(waterfallConfig)}: {waterfallConfig}]";
  }
  
  /// <summary>
  /// Readonly fields are set only in the constructor, so a default instance holds null strings and
  /// false for preloadBanner.
  /// </summary>
  public struct InLocoMediaCfg {
    public readonly string appId;
    public readonly string appSecret;
    public readonly bool preloadBanner;
    public InLocoMediaCfg(string appId, string appSecret, bool preloadBanner) {
      this.appId = appId;
      this.appSecret = appSecret;
      this.preloadBanner = preloadBanner;
    }
    public override string ToString() => $"{GetType().Name}[{nameof(appId)}: {appId}, {nameof(appSecret)}: {appSecret}, {nameof(preloadBanner)}: {preloadBanner}]";
  }

  /// <summary>
  /// All six links are read eagerly in the constructor, so each field reflects the config at
  /// construction time, and a failing lookup happens then rather than on first use.
  /// </summary>
  public class LinksCfg {
    readonly IConfig links;
    public readonly string googlePlus;
    public readonly string twitter;
    public readonly string facebook;
    public readonly string moreGames;
    public readonly string rate;
    public readonly string web;

    public LinksCfg(IConfig links) {
      this.links = links;
      // Config keys need not match field names: googlePlus is read from the key "g+".
      googlePlus = get("g+");
      twitter = get("twitter");
      facebook = get("facebook");
      moreGames = get("more-games");
      rate = get("rate");
      web = get("web");
    }

    /// <summary>
    /// Public so callers can fetch other keys from the same links config beyond the six fields.
    /// </summary>
    public string get(string key) => links.getString(key);

    /// <summary>
    /// Prints the wrapped config itself rather than the extracted fields.
    /// </summary>
    public override string ToString() => $"Links({links})";
  }

  public struct AerservCfg {
    public readonly string bannerPlacementId;
    public readonly string interstitialPlacementId;
    public readonly string rewardedPlacementId;
    public readonly bool preloadBanners;

    public AerservCfg(string bannerPlacementId, string interstitialPlacementId, string rewardedPlacementId, bool preloadBanners) {
      this.bannerPlacementId = bannerPlacementId;
      this.interstitialPlacementId = interstitialPlacementId;
      this.rewardedPlacementId = rewardedPlacementId;
      this.preloadBanners = preloadBanners;
    }

    public override string ToString() => $"{GetType().Name}[{nameof(bannerPlacementId)}: {bannerPlacementId}, "+$"{nameof(interstitialPlacementId)}: {interstitialPlacementId}, "+$"{nameof(rewardedPlacementId)}: {rewardedPlacementId}, "+$"]";
  }

  public struct FyberCfg {
    public readonly string appId;
    public readonly string securityToken;

    public FyberCfg(string appId, string securityToken) {
      this.appId = appId;
      this.securityToken = securityToken;
    }

    public override string ToString() => $"{GetType().Name}[{nameof(appId)}: {appId}, {nameof(securityToken)}: {securityToken}, ]";
  }

  /// <summary>
  /// Pairs the config that was searched with the lookup error. message is the name of the error
  /// kind, and extras come straight from the lookup error.
  /// </summary>
  public sealed class ConfigReadingError : ApplyError {
    public readonly IConfig config;
    public readonly ConfigLookupError error;

    public ConfigReadingError(IConfig config, ConfigLookupError error) {
      this.config = config;
      this.error = error;
    }
    public override string ToString() => $"{GetType().Name}[{nameof(error)}: {error},{nameof(config)}: {config}]";
    public string message => error.kind.ToString();
    public ImmutableArray<Tpl<string, string>> extras => error.extras;
  }

  public sealed class ConfigParsingError : ApplyError {
    public readonly Config.ParsingError error;

    public ConfigParsingError(Config.ParsingError error) {
      this.error = error;
    }

    public override string ToString() => $"{GetType().Name}({error})";

    /// <summary>
    /// The message is fixed, so the parse details appear only in extras.
    /// </summary>
    public string message => "Can't parse config";
    public ImmutableArray<Tpl<string,string>> extras => error.getExtras();
  }
}
