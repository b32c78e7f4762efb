namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>The library's timer; the files name it (to keep System.Threading.Timer out of the way) and
  /// schedule through <see cref="ITimeContext"/>.</summary>
  public static class Timer {}
}
