/*
 * Declares the Android Sentry bridge interface and exposes instance, which is fixed to None, so
 * callers find no bridge.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;

namespace com.beltelor.ObroVia.Vendor.SentryAndroid {
  public static class SentryAndroidAPI {
    public static readonly Option<IBridge> instance = Option<IBridge>.None;

    public interface IBridge {
      ErrorReporter.OnError createOnError(SentryAPI.SendOnErrorData sendData);
      string dsn { get; }
    };
  }
}
