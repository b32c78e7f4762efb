/*
 * Part variant of the shared unlock event: the base builds the common parameters, and this class
 * appends the inherited name as part_id plus the tab and title, trimmed for Firebase and raw for
 * Flurry.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_PartUnlockedByUser : AE_UnlockedByUser {
    /// <summary>
    /// Stored only to be reported; neither field changes the event name or the base parameters.
    /// </summary>
    private readonly string partTab;
    private readonly string partTitle;

    public override string eventName { get { return "part_unlocked_by_user"; } }

    public AE_PartUnlockedByUser(
      bool successful, int price, Method method, string name, string partTab, string partTitle
    ) : 
      base(successful, price, method, name) {
      this.partTab = partTab;
      this.partTitle = partTitle;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return
        base.firebaseParams().
        addAnd("part_id", name.firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("part_tab", partTab.firebaseParam(FirebaseEvent.Trim.Long)).
        addAnd("part_title", partTitle.firebaseParam(FirebaseEvent.Trim.Long));
    }

    public override IDictionary<string, string> flurryParams() {
      return base.flurryParams().
        addAnd("part_id", name).
        addAnd("part_tab", partTab).
        addAnd("part_title", partTitle);
    }
  }
}
