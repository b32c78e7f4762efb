/*
 * Groups the fixed settings an analytics sender is built with into one read-only struct, and
 * supplies a string formatter for an optional ad network. The struct only stores what it is given,
 * so any checking of these values happens wherever they are used.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public struct CrunchyParams {
    public readonly CrunchyVersion version;
    public readonly Url collectorUrl;
    public readonly string appName;
    public readonly string userId;
    public readonly Option<string> deviceCountryCode;
    public readonly Option<string> gameVariantName;
    /// <summary>
    /// Held as a future, so the experiment name can arrive after the struct is created; readers
    /// must wait for it to complete.
    /// </summary>
    public readonly Future<Option<string>> experimentName;
    /// <summary>
    /// A function rather than a value, so each call can return the screen that is current at that
    /// moment.
    /// </summary>
    public readonly Fn<CurrentScreenInfo> getCurrentScreenInfo;

    public CrunchyParams(
      CrunchyVersion version, Url collectorUrl, string appName, string userId, Option<string> deviceCountryCode,
      Option<string> gameVariantName,
      Future<Option<string>> experimentName, Fn<CurrentScreenInfo> getCurrentScreenInfo
    ) {
      this.version = version;
      this.collectorUrl = collectorUrl;
      this.appName = appName;
      this.userId = userId;
      this.deviceCountryCode = deviceCountryCode;
      this.gameVariantName = gameVariantName;
      this.experimentName = experimentName;
      this.getCurrentScreenInfo = getCurrentScreenInfo;
    }
  }

  public static class CrunchyHelpers {
    /// <summary>
    /// None becomes "no-fill"; Some(a) becomes the name given by AdNetwork_.name(a).
    /// </summary>
    public static readonly Str<Option<AdNetwork>> networkOptStr =
      new Str.LambdaStr<Option<AdNetwork>>(
        o => o.fold("no-fill", a => AdNetwork_.name(a))
      );
  }
}
