using System;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>Measures how long named stretches of startup code take.</summary>
  public interface ITiming {
    /// <summary>Starts a named scope; scopes nest and each is ended by <see cref="closeScope"/>.</summary>
    void openScope(string name);
    void closeScope();
    /// <summary>Counts one more pass of a loop inside the current scope.</summary>
    void scopeIteration();
    /// <summary>A scope that ends when the returned value is disposed.</summary>
    IDisposable frameScope(string name);
  }
}
