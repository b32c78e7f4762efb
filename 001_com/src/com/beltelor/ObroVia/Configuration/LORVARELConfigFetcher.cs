/*
 * Supplies the URL set used for config fetching, an extension that fetches at the fixed
 * LORVARELConfig.cfgVer, and a fetcher that does nothing. fetchObroViaCfg forwards its own
 * arguments to ITLPConfigFetcher.fetch and puts the version first. The no-op fetcher returns a
 * future that this class never completes, so anything waiting on it needs its own timeout.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using System.Collections.Immutable;
using UnityEngine;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Configuration {
	/// <summary>
	/// Pairs the candidate config URLs with a flag for checking server headers, storing both
	/// exactly as passed.
	/// </summary>
	public class LORVARELConfigFetcherUrls {
		public readonly ImmutableArray<Url> urls;
		public readonly bool checkServerHeaders;

		public LORVARELConfigFetcherUrls(ImmutableArray<Url> urls, bool checkServerHeaders) {
			this.urls = urls;
			this.checkServerHeaders = checkServerHeaders;
		}
	}

	public static class ITLPConfigFetcherExts {
		public static Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetchObroViaCfg(
			this ITLPConfigFetcher fetcher,
			Duration fetchTimeout, LORVARELConfigFetcherUrls urls,
			Option<DeviceGeocodingResult> deviceGeocoding,
			Option<DeviceInfo> deviceInfo,
			Option<Age> playerAge,
			ILog log
		) {
			// Always passes LORVARELConfig.cfgVer, so callers cannot request a different config
			// version through this helper.
			return fetcher.fetch(LORVARELConfig.cfgVer, deviceGeocoding, deviceInfo, fetchTimeout, urls, playerAge, log);
		}
	}

	public class LORVARELConfigFetcherNoOp : ITLPConfigFetcher {
		/// <summary>
		/// The private constructor makes the static instance the only object of this type.
		/// </summary>
		LORVARELConfigFetcherNoOp() {}

		public Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetch(
			CfgVer cfgVer, Option<DeviceGeocodingResult> deviceGeocoding, Option<DeviceInfo> deviceInfo,
			Duration fetchTimeout, LORVARELConfigFetcherUrls urls, Option<Age> playerAge, ILog log
		) {
			// fetchTimeout and every other argument are ignored.
			return Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>>.unfulfilled;
		}

		public static readonly ITLPConfigFetcher instance = new LORVARELConfigFetcherNoOp();
	}
}
