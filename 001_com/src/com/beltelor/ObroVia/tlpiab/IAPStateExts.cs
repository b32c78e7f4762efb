using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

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
