/*
 * Parses an install referrer query string into campaign fields. fromQueryString splits the string
 * on '&', decodes each key and value, and keeps the first value seen for each key. It then reads
 * the dr and utm_* keys as options, which are None when the key is absent or its value is empty.
 * raw keeps the input unchanged.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>
  /// Where the install came from: the raw referrer string and the campaign fields read out of it.
  /// </summary>
  public class GAReferrer {
    public readonly string raw;
    public readonly Option<string>
      documentReferrer, campaignName, campaignSource, campaignMedium, campaignKeyword,
      campaignContent, campaignId;

    public GAReferrer(
      string raw, Option<string> documentReferrer, Option<string> campaignName,
      Option<string> campaignSource, Option<string> campaignMedium, Option<string> campaignKeyword,
      Option<string> campaignContent, Option<string> campaignId
    ) {
      this.raw = raw;
      this.documentReferrer = documentReferrer;
      this.campaignName = campaignName;
      this.campaignSource = campaignSource;
      this.campaignMedium = campaignMedium;
      this.campaignKeyword = campaignKeyword;
      this.campaignContent = campaignContent;
      this.campaignId = campaignId;
    }

    /// <summary>
    /// Reads an install referrer such as "utm_source=a&amp;utm_campaign=b". Unknown keys are
    /// ignored; a key given twice keeps its first value.
    /// </summary>
    public static GAReferrer fromQueryString(string queryString) {
      var values = new Dictionary<string, string>();
      foreach (var part in queryString.Split('&')) {
        // Skips empty pieces, such as those from "a=1&&b=2" or a trailing '&'.
        if (part.Length == 0) continue;
        var eq = part.IndexOf('=');
        var key = unescape(eq < 0 ? part : part.Substring(0, eq));
        // A piece without '=' becomes a key with an empty value, so "dr" gives dr -> "", which get
        // later reads as None.
        var value = eq < 0 ? "" : unescape(part.Substring(eq + 1));
        if (!values.ContainsKey(key)) values[key] = value;
      }

      Option<string> get(string key) =>
        values.TryGetValue(key, out var v) && v.Length != 0 ? F.some(v) : F.none<string>();

      return new GAReferrer(
        queryString,
        documentReferrer: get("dr"),
        campaignName: get("utm_campaign"),
        campaignSource: get("utm_source"),
        campaignMedium: get("utm_medium"),
        campaignKeyword: get("utm_term"),
        campaignContent: get("utm_content"),
        campaignId: get("utm_id")
      );
    }

    /// <summary>
    /// '+' becomes a space before percent-decoding, so "a+b%2B" gives "a b+".
    /// </summary>
    static string unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    public override string ToString() =>
      $"{nameof(GAReferrer)}(raw: {raw}, documentReferrer: {documentReferrer}, " +
      $"campaignName: {campaignName}, campaignSource: {campaignSource}, " +
      $"campaignMedium: {campaignMedium}, campaignKeyword: {campaignKeyword}, " +
      $"campaignContent: {campaignContent}, campaignId: {campaignId})";
  }
}
