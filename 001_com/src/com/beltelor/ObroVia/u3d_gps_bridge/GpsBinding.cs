using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  /// <summary>Google Play games services: sign-in, leaderboards and achievements.</summary>
  public interface IGpsBinding {
    IRxVal<bool> signedIn { get; }
    /// <summary>Asks the player to sign in; signedIn turns true once they have.</summary>
    void signIn();
    void submitScore(LeaderboardId id, float score);
    void submitAchievement(AchievementId id);
  }

  public static class GpsBinding {
    public static readonly IGpsBinding instance = new GpsBindingSignedOut(Log.d);
  }

  /// <summary>
  /// The games service is not part of this build: the player stays signed out, a sign-in fails
  /// and nothing is submitted.
  /// </summary>
  public class GpsBindingSignedOut : IGpsBinding {
    readonly ILog log;
    readonly IRxRef<bool> _signedIn = RxRef.a(false);

    public GpsBindingSignedOut(ILog log) { this.log = log; }

    public IRxVal<bool> signedIn => _signedIn;

    public void signIn() {
      if (log.isDebug()) log.debug($"[{nameof(GpsBinding)}] Sign-in failed: no games service");
    }

    public void submitScore(LeaderboardId id, float score) {
      if (log.isDebug()) log.debug($"[{nameof(GpsBinding)}] Not signed in, score {score} for {id} not submitted");
    }

    public void submitAchievement(AchievementId id) {
      if (log.isDebug()) log.debug($"[{nameof(GpsBinding)}] Not signed in, {id} not submitted");
    }
  }
}
