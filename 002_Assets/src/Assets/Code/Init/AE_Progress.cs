/*
 * Reports how far the player has come. AE_Progress goes only to Firebase, with the action enum's
 * name as its single parameter. The progress extension wraps an action in that event and hands it
 * to the analytics report.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>A step the player reached on the way through the game.</summary>
  public enum ProgressItemAction : byte { WORLDMAP_WORLDS_IMPRESSED }

  /// <summary>Reports a step of the player's progress.</summary>
  public class AE_Progress : IFirebaseEvent {
    public readonly ProgressItemAction action;

    public AE_Progress(ProgressItemAction action) { this.action = action; }

    public string eventName => "progress";
    /// <summary>
    /// WORLDMAP_WORLDS_IMPRESSED is sent as that exact text.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("action", action.ToString().firebaseParam(FirebaseEvent.Trim.Long));
  }

  public static class AE_ProgressExts {
    public static LORVARELAnalyticsReport progress(this LORVARELAnalytics analytics, ProgressItemAction action) =>
      analytics.report(new AE_Progress(action));
  }
}
