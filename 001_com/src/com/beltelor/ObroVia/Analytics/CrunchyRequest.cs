/*
 * Builds and sends analytics event requests. build merges the event's own query parameters with
 * the app, user, optional variant, country, experiment and current-screen parameters. It then
 * derives the target URL and an auth hash from the finished query string. send posts the event's
 * post parameters as a form to that URL, with the hash in a header. send only uses the stored url,
 * key and data, so a request must come from build or the constructor first.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.Cryptography;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Net;
using UnityEngine;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.Analytics {
  public struct CrunchyRequest {
    public readonly Url url;
    public readonly CryptoHash authKey;
    public readonly ImmutableArray<KeyValuePair<string, string>> postData;

    public CrunchyRequest(Url url, CryptoHash authKey, ImmutableArray<KeyValuePair<string, string>> postData) {
      this.url = url;
      this.authKey = authKey;
      this.postData = postData;
    }

    public override string ToString() => $"{nameof(CrunchyRequest)}[" +
      $"{url}, " +
      $"{nameof(authKey)}: {authKey}, " +
      $"{nameof(postData)}: {postData.mkStringEnum(", ")}" +
    "]";

    public WWW send() {
      var www = new WWWForm();
      // A fixed field is added before the event data, so the form body is never empty even when
      // postData is.
      www.AddField("PO", "ST");
      foreach (var p in postData) www.AddField(p.Key, p.Value);

      var headers = www.headers;
      headers["X-Crunchy-Auth"] = s(authKey);

      var data = www.data;
      
      return new WWW(s(url), data, headers);
    }
    
    public static CrunchyRequest build(
      CrunchyParams p, CrunchyData data
    ) {
      var _params = QueryString.build(data.queryParams);

      _params.append("crunchy_ver", s(p.version));

      _params.append("app", p.appName);

      // required
      _params.append("user-id", p.userId);

      // Optionals
      foreach (var v in p.gameVariantName) _params.append("game-variant", v);

      foreach (var c in p.deviceCountryCode) _params.append("device-country", c);

      foreach (var e in p.experimentName.value.flatten()) _params.append("ab-test-name", e);

      var screenInfo = p.getCurrentScreenInfo();
      _params.append("screen-name", screenInfo.name);
      foreach (var d in screenInfo.additionalData) _params.append("screen-data", d);
      
      // Every parameter must be appended before this read. The URL and the auth hash both use this
      // string, so anything added later would be sent in neither.
      var qs = _params.queryString;
      var url = p.collectorUrl / $"evt/{s(data.type)}?{s(qs)}";
      var authKey = CryptoHash.calculate(
        $"{s(p.version)};{s(qs)};salt={s(p.appName)}".toBase64()
      );

      return new CrunchyRequest(url, authKey, data.postParams);
    }
  }
}
