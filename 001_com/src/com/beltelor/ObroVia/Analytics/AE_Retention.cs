/*
 * Produces the "retention" analytics event from a required first bootup time and an optional last
 * bootup time.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_Retention : ICrunchyEvent {
    readonly DateTime firstBootupTime;
    readonly Option<DateTime> lastBootupTime;

    public AE_Retention(DateTime firstBootupTime, Option<DateTime> lastBootupTime) {
      this.firstBootupTime = firstBootupTime;
      this.lastBootupTime = lastBootupTime;
    }

    /// <summary>
    /// first_bootup is added unconditionally with addAnd, while last_bootup goes through addOptAnd
    /// because it is an Option; both are converted with secondsFromNow on each read.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "retention",
      new Dictionary<string, string>()
        .addAnd("first_bootup", firstBootupTime.secondsFromNow().s())
        .addOptAnd("last_bootup", lastBootupTime.map(d => d.secondsFromNow().s()))
    );
  }
}
