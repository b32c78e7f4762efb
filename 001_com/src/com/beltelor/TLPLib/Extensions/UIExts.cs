namespace com.beltelor.TLPLib.Extensions {
  /// <summary>Extensions on UI types; the files import it by name.</summary>
  public static class UIExts {}
}
