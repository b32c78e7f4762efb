/*
 * Extension methods that turn a string, long or double into a Firebase event parameter by
 * forwarding to the matching param overload of FirebaseEvent.
 */
namespace com.beltelor.ObroVia.firebase.analytics {
  using com.beltelor.TLPLib.Functional;
  using static FirebaseEvent;

  public static class FirebaseEventExts {
    /// <summary>
    /// Trim defaults to None and is passed unchanged to param.
    /// </summary>
    public static OneOf<string, long, double> firebaseParam(
      this string value, Trim trim = Trim.None
    ) { return param(value, trim); }
    public static OneOf<string, long, double> firebaseParam(this long value) { return param(value); }
    public static OneOf<string, long, double> firebaseParam(this double value) { return param(value); }
  }
}
