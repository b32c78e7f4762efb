using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.firebase.analytics {
  /// <summary>Firebase Analytics, named as in its Android SDK.</summary>
  public interface IFirebaseAnalytics {
    void logEvent(FirebaseEvent data);
  }

  public struct FirebaseUserId {
    public readonly string id;
    public override string ToString() => $"{nameof(FirebaseUserId)}({id})";
  }
}
