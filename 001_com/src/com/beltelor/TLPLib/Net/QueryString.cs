using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Net {
  /// <summary>The query part of a URL ("a=1&amp;b=2"), built up a parameter at a time.</summary>
  public class QueryString {
    readonly StringBuilder sb = new StringBuilder();

    public static QueryString build(IEnumerable<KeyValuePair<string, string>> parameters) {
      var qs = new QueryString();
      foreach (var kv in parameters) qs.append(kv.Key, kv.Value);
      return qs;
    }

    /// <summary>Adds the parameter, escaping its key and value.</summary>
    public void append(string key, string value) {
      if (sb.Length != 0) sb.Append('&');
      sb.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
    }

    public string queryString => sb.ToString();

    public override string ToString() => queryString;

    /// <summary>The key and value pairs of a query string, unescaped, in their order; a key with no
    /// '=' has an empty value.</summary>
    public static ImmutableList<Tpl<string, string>> parseKV(string queryString) {
      var b = ImmutableList.CreateBuilder<Tpl<string, string>>();
      foreach (var part in queryString.TrimStart('?').Split('&')) {
        if (part.Length == 0) continue;
        var idx = part.IndexOf('=');
        b.Add(idx < 0
          ? F.t(unescape(part), "")
          : F.t(unescape(part.Substring(0, idx)), unescape(part.Substring(idx + 1)))
        );
      }
      return b.ToImmutable();
    }

    static string unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
  }
}
