/*
 * Wraps the outcome of trying to show an ad as either an AdShowFailure or a value, and keeps
 * shared Unit results for success and for the two failure kinds.
 */
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdShowResult {
    public static readonly AdShowResult<Unit>
      success = new AdShowResult<Unit>(F.unit),
      failCheck = new AdShowResult<Unit>(AdShowFailure.CHECK),
      failException = new AdShowResult<Unit>(AdShowFailure.EXCEPTION);
  }

  public struct AdShowResult<A> {
    public readonly Either<AdShowFailure, A> result;

    public AdShowResult(Either<AdShowFailure, A> result) {
      this.result = result;
    }
  }
}
