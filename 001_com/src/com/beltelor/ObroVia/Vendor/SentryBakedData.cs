using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger.Reporting;

namespace com.beltelor.ObroVia.Vendor {
  /// <summary>
  /// Holds the DSN fixed at build time for error reporting; it has no other settings.
  /// </summary>
  public class SentryBakedData {
    public readonly SentryAPI.DSN dsn;

    public SentryBakedData(SentryAPI.DSN dsn) { this.dsn = dsn; }

    public override string ToString() =>
      $"{nameof(SentryBakedData)}[" +
      $"{nameof(dsn)}: {dsn}" +
      "]";
  }
}
