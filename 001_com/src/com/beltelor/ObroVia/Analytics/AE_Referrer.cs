/*
 * Turns a GAReferrer and a first-report flag into the "referrer" analytics event. The raw referrer
 * string and the flag are always placed in the dictionary; the document referrer and campaign
 * fields are Options handed to addOptAnd.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_Referrer : ICrunchyEvent {
    public readonly GAReferrer referrer;
    public readonly bool firstReport;

    public AE_Referrer(GAReferrer referrer, bool firstReport) {
      this.referrer = referrer;
      this.firstReport = firstReport;
    }

    /// <summary>
    /// Rebuilt on every read; the two fixed keys go in through the collection initializer, and the
    /// chained calls then add the optional fields.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "referrer",
      new Dictionary<string, string>() {
        {"raw", referrer.raw},
        {"first-report", Str.s(firstReport)},
      }
      .addOptAnd("document-ref", referrer.documentReferrer)
      .addOptAnd("campaign-name", referrer.campaignName)
      .addOptAnd("campaign-source", referrer.campaignSource)
      .addOptAnd("campaign-medium", referrer.campaignMedium)
      .addOptAnd("campaign-keyword", referrer.campaignKeyword)
      .addOptAnd("campaign-content", referrer.campaignContent)
      .addOptAnd("campaign-id", referrer.campaignId)
    );
  }
}
