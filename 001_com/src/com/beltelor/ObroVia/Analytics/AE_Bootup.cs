/*
 * Builds the "bootup" analytics event: the constructor stores optional player age, gender and
 * last-session data, and the crunchy property converts them into a string dictionary. Each value
 * arrives as an Option and is passed to addOptAnd rather than added directly.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_Bootup : ICrunchyEvent {
    readonly Option<LastSessionData> lastSessionData;
    readonly Option<Age> playerAge;
    readonly Option<Gender> gender;

    public AE_Bootup(
      Option<LastSessionData> lastSessionData, Option<Age> playerAge, Option<Gender> gender
    ) {
      this.lastSessionData = lastSessionData;
      this.playerAge = playerAge;
      this.gender = gender;
    }

    /// <summary>
    /// An expression-bodied property, so the dictionary is rebuilt on every read and the
    /// last_activity and last_bootup values are measured from the time of reading, not from
    /// construction.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "bootup",
      new Dictionary<string, string>()
        .addOptAnd("age", playerAge.map(Str.s))
        .addOptAnd("gender", gender.map(g => Str.s(g, Gender_.str)))
        .addOptAnd("last_activity", lastSessionData.map(d => d.lastActivity.secondsFromNow().s()))
        .addOptAnd("last_bootup", lastSessionData.map(d => d.lastBootup.secondsFromNow().s()))
    );
  }
}
