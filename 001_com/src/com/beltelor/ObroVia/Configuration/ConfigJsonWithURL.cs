/*
 * Holds a fetched config's JSON text together with where it came from, and the serializers that
 * cache it to disk. The URL serializer stores the address as a string plus two arrays of string
 * pairs; the outer serializer nests it after the JSON, and the versioned form nests that again
 * with the config version and an optional country code. The fetcher interface at the end returns
 * these values or a failure.
 */
using System;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>A fetched config's JSON and the URL it came from; cached to a file between runs.</summary>
  public class ConfigJsonWithURL {
    public readonly string json;
    public readonly ConfigFetcher.UrlWithContext url;

    public ConfigJsonWithURL(string json, ConfigFetcher.UrlWithContext url) {
      this.json = json;
      this.url = url;
    }

    /// <summary>
    /// Tags and extras use the same pair format, so only their order in the stream tells them apart
    /// when reading.
    /// </summary>
    static readonly ISerializedRW<ConfigFetcher.UrlWithContext> urlRW = SerializedRW.and(
      SerializedRW.str,
      SerializedRW.immutableArray(SerializedRW.tpl(SerializedRW.str, SerializedRW.str)),
      SerializedRW.immutableArray(SerializedRW.tpl(SerializedRW.str, SerializedRW.str)),
      (uri, tags, extras) => new ConfigFetcher.UrlWithContext(new Uri(uri), tags, extras),
      u => u.url.ToString(), u => u.tags, u => u.extras
    );

    public static readonly ISerializedRW<ConfigJsonWithURL> serializedRW = SerializedRW.and(
      SerializedRW.str, urlRW,
      (json, url) => new ConfigJsonWithURL(json, url),
      c => c.json, c => c.url
    );

    public override string ToString() => $"{nameof(ConfigJsonWithURL)}({url.url}, {json.Length} chars)";
  }

  /// <summary>A fetched LORVAREL config with the version asked for and the server's IP geocoding.</summary>
  public class ConfigJsonWithURLAndCfgVer {
    public readonly ConfigJsonWithURL jsonWithUrl;
    public readonly CfgVer cfgVer;
    public readonly Option<ServerIPGeocodingResult> ipGeocoding;

    public ConfigJsonWithURLAndCfgVer(
      ConfigJsonWithURL jsonWithUrl, CfgVer cfgVer, Option<ServerIPGeocodingResult> ipGeocoding
    ) {
      this.jsonWithUrl = jsonWithUrl;
      this.cfgVer = cfgVer;
      this.ipGeocoding = ipGeocoding;
    }

    /// <summary>
    /// Only the country code of the IP geocoding is stored; reading wraps it back into a
    /// GeocodeResult and then a ServerIPGeocodingResult, so None stays None.
    /// </summary>
    public static readonly ISerializedRW<ConfigJsonWithURLAndCfgVer> serializedRW = SerializedRW.and(
      ConfigJsonWithURL.serializedRW,
      SerializedRW.str,
      SerializedRW.opt(SerializedRW.str),
      (json, ver, ip) => new ConfigJsonWithURLAndCfgVer(
        json, new CfgVer(ver), ip.map(c => new ServerIPGeocodingResult(new GeocodeResult(c)))
      ),
      c => c.jsonWithUrl, c => c.cfgVer.value, c => c.ipGeocoding.map(g => g.result.countryCode)
    );

    public override string ToString() =>
      $"{nameof(ConfigJsonWithURLAndCfgVer)}({jsonWithUrl}, {cfgVer}, {nameof(ipGeocoding)}: {ipGeocoding})";
  }

  /// <summary>How a kind of fetched config is written to and read from its cache file.</summary>
  public abstract class LORVARELCacheOpsBase<A> {
    /// <summary>
    /// Subclasses give the serializer used to write and read their cache entry.
    /// </summary>
    public abstract ISerializedRW<A> serializedRW { get; }
  }

  /// <summary>Fetches a LORVAREL config (see LORVARELConfigFetcher).</summary>
  public interface ITLPConfigFetcher {
    Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetch(
      CfgVer cfgVer, Option<DeviceGeocodingResult> deviceGeocoding, Option<DeviceInfo> deviceInfo,
      Duration fetchTimeout, LORVARELConfigFetcherUrls urls, Option<Age> playerAge,
      com.beltelor.TLPLib.Logger.ILog log
    );
  }
}
