namespace com.beltelor.TLPLib.Utilities {
  public static class Scope {
    /// <summary>Runs the body, a block with names of its own, and gives its value.
    /// <paramref name="uninitialized"/> stands for the result before the body has run; the body's
    /// value always takes its place.</summary>
    public static A locally<A>(A uninitialized, Fn<A> body) => body();
  }
}
