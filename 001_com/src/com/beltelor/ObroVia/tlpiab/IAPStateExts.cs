using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab {
  /// <summary>
  /// Exts specific for LORVAREL IAB plugin.
  /// </summary>
  public static class IAPStateExts {
    /// <summary>
    /// True only while isPurchased holds Some; any purchase value counts, None gives false.
    /// </summary>
    public static IRxVal<bool> isPurchasedBool(this IAPState s) =>
      s.isPurchased.map(a => a.isSome);
  }
}
