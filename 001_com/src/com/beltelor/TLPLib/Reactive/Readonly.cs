namespace com.beltelor.TLPLib.Reactive {
  /// <summary>A value that can be read but not set; the files name it (in a using alias) and use none yet.</summary>
  public sealed class Readonly<A> {}
}
