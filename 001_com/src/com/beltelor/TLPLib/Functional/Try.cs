using System;

namespace com.beltelor.TLPLib.Functional {
  /// <summary>The result of a computation that may have thrown.</summary>
  public readonly struct Try<A> {
    readonly A _value;
    readonly Exception _exception;

    public Try(A value) {
      _value = value;
      _exception = null;
    }

    public Try(Exception ex) {
      _value = default;
      _exception = ex;
    }

    public bool isSuccess => _exception == null;
    public Option<A> value => isSuccess ? new Option<A>(_value) : Option<A>.None;
    public Option<Exception> exception => isSuccess ? Option<Exception>.None : new Option<Exception>(_exception);

    public override string ToString() => isSuccess ? $"Success({_value})" : $"Error({_exception})";
  }
}
