/*
 * Two PurchaseResult implementations: a shared instance whose consume succeeds at once with no
 * error, and one that hands consume to a supplied function.
 */
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.tlpiab {
  public class PurchaseResultNoOp : PurchaseResult {
    PurchaseResultNoOp() {}

    public Future<Option<ErrorMsg>> consume() { 
      return Future.successful(Option<ErrorMsg>.None); 
    }
    
    /// <summary>
    /// The private constructor keeps this the only instance.
    /// </summary>
    public static readonly PurchaseResult instance = new PurchaseResultNoOp();

  }

  public class PurchaseResultLambda : PurchaseResult {
    readonly Fn<Future<Option<ErrorMsg>>> _consume;

    public PurchaseResultLambda(Fn<Future<Option<ErrorMsg>>> consume) {
      _consume = consume;
    }
    /// <summary>
    /// Runs the stored function anew on every call; its result is not cached.
    /// </summary>
    public Future<Option<ErrorMsg>> consume() {
      return _consume();
    }
  }
}
