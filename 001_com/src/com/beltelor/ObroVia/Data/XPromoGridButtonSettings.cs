/*
 * Describes one cross-promotion grid button read from config: icon and game links, text, promo
 * images, optional whitelists, tracking URLs and an ad flag. Outside code builds instances only
 * through parser, because the constructor is private. parser reads a config object by key name and
 * passes the values to the constructor by position. It resolves the promo image paths against a
 * base URL that the caller supplies.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Configuration.Config;

namespace com.beltelor.ObroVia.Data {
  public struct XPromoGridButtonSettings {
    public readonly Url iconUrl;
    public readonly Url gameUrl;
    public readonly string description;
    public readonly string name;
    public readonly string tagLine;
    public readonly string bundleIdentifier;
    public readonly ImmutableArray<PromoImageUrls> promoImageUrls;
    public readonly Option<ImmutableList<string>> countryWhitelist;
    public readonly Option<ImmutableList<string>> appWhitelist;
    public readonly Option<Url> trackingIconView;
    public readonly Option<Url> trackingIconClick;
    public readonly bool isAd;

    /// <summary>
    /// The argument order differs from the field order: promoImageUrls comes first, and gameUrl
    /// comes after bundleIdentifier. Calls must follow this positional list, not the field
    /// declarations.
    /// </summary>
    XPromoGridButtonSettings(
      ImmutableArray<PromoImageUrls> promoImageUrls, Url iconUrl,
      string description, string name, string tagLine, string bundleIdentifier, Url gameUrl,
      Option<ImmutableList<string>> countryWhitelist,
      Option<ImmutableList<string>> appWhitelist,
      Option<Url> trackingIconView, Option<Url> trackingIconClick, bool isAd
    ) {
      this.promoImageUrls = promoImageUrls;
      this.iconUrl = iconUrl;
      this.description = description;
      this.name = name;
      this.tagLine = tagLine;
      this.gameUrl = gameUrl;
      this.bundleIdentifier = bundleIdentifier;
      this.countryWhitelist = countryWhitelist;
      this.appWhitelist = appWhitelist;
      this.trackingIconView = trackingIconView;
      this.trackingIconClick = trackingIconClick;
      this.isAd = isAd;
    }

    /// <summary>
    /// Prints promoImageUrls as a bracketed, comma-separated list, and prints the Option fields
    /// through their own string form.
    /// </summary>
    public override string ToString() =>
      $"{this.GetType().Name}[" +
      $"{nameof(iconUrl)}: {iconUrl}, " +
      $"{nameof(description)}: {description}, " +
      $"{nameof(name)}: {name}, " +
      $"{nameof(tagLine)}: {tagLine}, " +
      $"{nameof(gameUrl)}: {gameUrl}, " +
      $"{nameof(bundleIdentifier)}: {bundleIdentifier}, " +
      $"{nameof(promoImageUrls)}: {promoImageUrls.mkStringEnum(", ", "[", "]")}, " +
      $"{nameof(countryWhitelist)}: {countryWhitelist}, " +
      $"{nameof(trackingIconView)}: {trackingIconView}, " +
      $"{nameof(trackingIconClick)}: {trackingIconClick}, " +
      $"{nameof(isAd)}: {isAd}" +
      "]";

    /// <summary>
    /// These are built once per type and shared by every parse. opt wraps the inner URL or
    /// string-list parser, so each value comes back as an Option.
    /// </summary>
    static readonly Parser<object, Option<Url>> optionUrlParser = opt(urlParser);
    static readonly Parser<object, Option<ImmutableList<string>>> optionImmutableListStringParser =
      opt(immutableListParser(stringParser));
    
    /// <summary>
    /// The lambda reads each required key by name into a local, then passes the locals and the
    /// remaining reads straight to the constructor.
    /// </summary>
    public static Parser<object, XPromoGridButtonSettings> parser(Url baseUrl) =>
      configParser.flatMapTry((path, cfg) => {
        var name = cfg.getString("name");
        var iconUrl = cfg.get("icon", uriEscapedUrlParser);
        var desc = cfg.getString("description");
        var tagLine = cfg.getString("tag-line");
        var bundleIdentifier = cfg.getString("pkg");
        // "url" uses plain urlParser while "icon" uses uriEscapedUrlParser, so the two link keys
        // are parsed differently.
        var gameUrl = cfg.get("url", urlParser);
        return new XPromoGridButtonSettings(
          cfg.getList("promo-pics", PromoImageUrls.parser(baseUrl)).ToImmutableArray(),
          iconUrl, desc, name, tagLine, bundleIdentifier, gameUrl,
          cfg.get("country-whitelist", optionImmutableListStringParser),
          cfg.get("app-whitelist", optionImmutableListStringParser),
          cfg.get("tracking-url-icon-view", optionUrlParser),
          cfg.get("tracking-url-icon-click", optionUrlParser),
          cfg.getBool("is-ad")
        );
      });
  }
}
