/*
 * Holds a Sentry DSN set once in the constructor; ToString prints it as SentryBakedData[dsn: ...].
 */
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger.Reporting;

namespace com.beltelor.ObroVia.Vendor {
  public class SentryBakedData {
    public readonly SentryAPI.DSN dsn;

    public SentryBakedData(SentryAPI.DSN dsn) { this.dsn = dsn; }

    public override string ToString() =>
      $"{nameof(SentryBakedData)}[" +
      $"{nameof(dsn)}: {dsn}" +
      "]";
  }
}
