/*
 * Holds the ad waterfall controller's two timing settings, the ad fetch timeout and the minimum
 * reset period, and builds them from a config section through a static parser.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

#pragma warning disable 660,661

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller
{
  public class AdWaterfallControllerConfig
  {
    public readonly Duration adFetchTimeout;
    /** How much time has to pass since the last attempt to start reset */
    public readonly Duration resetMinPeriod;

    public AdWaterfallControllerConfig(
      Duration adFetchTimeout, Duration resetMinPeriod
    ) {
      this.adFetchTimeout = adFetchTimeout;
      this.resetMinPeriod = resetMinPeriod;
    }

    public override string ToString() =>
      $"{nameof(AdWaterfallControllerConfig)}[" +
      $"{nameof(adFetchTimeout)}: {adFetchTimeout}, " +
      $"{nameof(resetMinPeriod)}: {resetMinPeriod}" +
      "]";

    /// <summary>
    /// Reads the keys ad-fetch-timeout and reset-min-period from the section with the Duration
    /// config parser, and ignores the lambda's first argument.
    /// </summary>
    public static Config.Parser<object, AdWaterfallControllerConfig> parser =
      Config.configParser.flatMapTry(
        (_, cfg) => new AdWaterfallControllerConfig(
          cfg.get("ad-fetch-timeout", Duration.configParser), 
          cfg.get("reset-min-period", Duration.configParser)
        )
      );
  }
}
