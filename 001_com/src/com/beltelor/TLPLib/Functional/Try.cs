/*
 * Try<A> stores either a value or an exception, and a null stored exception means success.
 * getOrLog turns a failure into None after sending it to the default log at ERROR level.
 */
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

    /// <summary>
    /// Passing a null exception yields a success whose value is default(A), because isSuccess only
    /// tests the exception for null.
    /// </summary>
    public Try(Exception ex) {
      _value = default;
      _exception = ex;
    }

    public bool isSuccess => _exception == null;
    public bool isError => _exception != null;
    public Exception __unsafeException => _exception;

    /// <summary>The value; on an error, None, and the error is logged.</summary>
    public Option<A> getOrLog(string errorMessage, UnityEngine.Object context = null) {
      if (isSuccess) return new Option<A>(_value);
      Logger.ILogExts.error(Logger.Log.d, errorMessage, _exception, context);
      return Option<A>.None;
    }
    public Option<A> value => isSuccess ? new Option<A>(_value) : Option<A>.None;
    public Option<Exception> exception => isSuccess ? Option<Exception>.None : new Option<Exception>(_exception);

    public override string ToString() => isSuccess ? $"Success({_value})" : $"Error({_exception})";
  }
}
