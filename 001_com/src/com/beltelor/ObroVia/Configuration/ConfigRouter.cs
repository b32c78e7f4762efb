/*
 * Holds immutable configuration inputs: a parser with the URLs a game config comes from, a
 * versioned record of that plus a second URL list and a fetch timeout in seconds, and a
 * main/thumbnail image pair. The constructors only store their arguments and check none of them.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using static com.beltelor.TLPLib.Configuration.Config;

namespace com.beltelor.ObroVia.Configuration {
  public struct GameConfigFetchInfo<A> {
    public readonly Parser<object, A> parser;
    public readonly ImmutableArray<string> urls;

    public GameConfigFetchInfo(Parser<object, A> parser, ImmutableArray<string> urls) {
      this.parser = parser;
      this.urls = urls;
    }
  }

  public struct ConfigInfo<A> {
    public readonly CfgVer version;
    public readonly GameConfigFetchInfo<A> game;
    public readonly ImmutableArray<string> obroVia;
    public readonly float fetchTimeoutS;

    public ConfigInfo(CfgVer version, GameConfigFetchInfo<A> game, ImmutableArray<string> obroVia, float fetchTimeoutS) {
      this.version = version;
      this.game = game;
      this.obroVia = obroVia;
      this.fetchTimeoutS = fetchTimeoutS;
    }
  }

  public struct PromoImageUrls {
    public readonly Url main;
    public readonly Url thumbnail;

    public PromoImageUrls(Url main, Url thumbnail) {
      this.main = main;
      this.thumbnail = thumbnail;
    }

    /// <summary>
    /// Reads the "main" and "thumb" keys as URI-escaped URLs, pairs them with and, then joins each
    /// onto baseUrl with Url's + operator, so image paths in config resolve against one base.
    /// </summary>
    public static Parser<object, PromoImageUrls> parser(Url baseUrl) =>
      configPathedParser("main", uriEscapedUrlParser).and(configPathedParser("thumb", uriEscapedUrlParser))
        .map((path, mainThumbs) => new PromoImageUrls(baseUrl + mainThumbs._1, baseUrl + mainThumbs._2));
  }
}
