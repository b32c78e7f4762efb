/*
 * Holds immutable config data for startup: the fetcher URLs for each config source, one config's
 * name, URLs and versions, and the already-loaded common and game configs. All three types are
 * plain value holders whose fields are fixed at construction and have no behaviour of their own.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;

namespace com.beltelor.ObroVia.Init {
  [PublicAPI]
  public struct ConfigUrls {
    /// <summary>
    /// Builds three URLs whose host numbers come from idx + 1, so indices 0, 1 and 2 give hosts
    /// starting with "1.", "2." and "3.".
    /// </summary>
    public static readonly ImmutableArray<Url> PRODUCTION_URLS =
      F.iArrayFill(3, idx => new Url($"http://{idx + 1}.config.gamestudio.example/configs-v2/configs.json"));

    public readonly LORVARELConfigFetcherUrls gameCommon, game, obroVia;
    /// <summary>
    /// Unlike the three required sources, xpromo may be absent and is kept as an Option.
    /// </summary>
    public readonly Option<LORVARELConfigFetcherUrls> xpromo;

    /// <summary>
    /// Assigns each source separately, so different URL sets can be used for each source.
    /// </summary>
    public ConfigUrls(LORVARELConfigFetcherUrls gameCommon, LORVARELConfigFetcherUrls game, LORVARELConfigFetcherUrls obroVia, Option<LORVARELConfigFetcherUrls> xpromo) {
      this.gameCommon = gameCommon;
      this.game = game;
      this.obroVia = obroVia;
      this.xpromo = xpromo;
    }

    /// <summary>
    /// Uses one set of fetcher URLs for all three of gameCommon, game and obroVia.
    /// </summary>
    public ConfigUrls(LORVARELConfigFetcherUrls all, Option<LORVARELConfigFetcherUrls> xpromo) :
      this(all, all, all, xpromo) {}
  }

  [PublicAPI]
  public struct ImmediateConfigData {
    public readonly string name;
    public readonly LORVARELConfigFetcherUrls urls;
    /// <summary>
    /// Stored alongside cfgSubVer, so one config is identified by both a version and a subversion.
    /// </summary>
    public readonly CfgVer cfgVer;
    public readonly CfgSubVer cfgSubVer;

    public ImmediateConfigData(string name, LORVARELConfigFetcherUrls urls, CfgVer cfgVer, CfgSubVer cfgSubVer) {
      this.name = name;
      this.urls = urls;
      this.cfgVer = cfgVer;
      this.cfgSubVer = cfgSubVer;
    }
  }

  [PublicAPI]
  public class ImmediateConfigs<GameCommonCfg, GameCfg> {
    public readonly GameCommonCfg gameCommon;
    public readonly GameCfg game;

    public ImmediateConfigs(GameCommonCfg gameCommon, GameCfg game) {
      this.gameCommon = gameCommon;
      this.game = game;
    }
  }
}
