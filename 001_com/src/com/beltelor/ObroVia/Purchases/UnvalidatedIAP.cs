/*
 * Pairs an IAP with a path string that can be prefixed.
 */
namespace com.beltelor.ObroVia.Purchases {
  public struct UnvalidatedIAP {
    public readonly string path;
    public readonly IAP iap;

    public UnvalidatedIAP(string path, IAP iap) {
      this.path = path;
      this.iap = iap;
    }

    /// <summary>
    /// Prefix goes directly before path with no separator, for example "shop/" and "coins" give
    /// "shop/coins".
    /// </summary>
    public UnvalidatedIAP withPrefix(string prefix) { return new UnvalidatedIAP($"{prefix}{path}", iap); }
  }
}
