/*
 * Sends GET and POST requests through UnityWebRequest and exposes each as a Future of
 * Either<LogEntry, A>, accepting only 20X status codes. Response stands for a reply as two
 * functions, one for headers and one for the body. A UnityWebRequest converts to it implicitly,
 * and parse or onSuccess callbacks can also be fed hand-built values. parse turns a Response into
 * one of three outcomes: an error, Right(None) for a reply that lacks the marker header, or
 * Right(Some) with the parsed body. parseResponseBodyAsJson is a ready-made body parser for JSON
 * config data.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Concurrent.unity_web_request;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace com.beltelor.ObroVia.AdNetworks.lorvarel_ad_net {
  public static class ServerFetch {
    [PublicAPI]
    public struct Response : IEquatable<Response> {
      public readonly Fn<string, Option<string>> getHeader;
      public readonly Fn<Option<string>> getData;

      /// <summary>
      /// Each call reads straight from the wrapped request, so headers and body are fetched on
      /// demand rather than captured up front.
      /// </summary>
      public static implicit operator Response(UnityWebRequest response) =>
        new Response(header => response.GetResponseHeader(header).opt(), () => response.data());

      public Response(Fn<string, Option<string>> getHeader, Fn<Option<string>> getData) {
        this.getHeader = getHeader;
        this.getData = getData;
      }

      public override string ToString() => $"Response(getHeader: {getHeader}, getData: {getData})";

      [PublicAPI]
      public override int GetHashCode() => unchecked(
        (getHeader != null ? getHeader.GetHashCode() : 0) * 397 ^ (getData != null ? getData.GetHashCode() : 0)
      );

      public bool Equals(Response other) => getHeader.Equals(other.getHeader) && getData.Equals(other.getData);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is Response && Equals((Response) obj);
      }

      public static bool operator ==(Response left, Response right) => left.Equals(right);
      public static bool operator !=(Response left, Response right) => !left.Equals(right);
    }

    /// <summary>
    /// Matches unityWebRequestPost's signature, so that method can be passed wherever a Post is
    /// expected.
    /// </summary>
    public delegate Future<Either<LogEntry, A>> Post<A>(
      Url url, IEnumerable<KeyValuePair<string, string>> parameters, Fn<Response, A> onSuccess
    );

    /// <summary>
    /// The lambda passes the completed request to onSuccess, which lets the implicit conversion to
    /// Response apply.
    /// </summary>
    public static Future<Either<LogEntry, A>> unityWebRequestGet<A>(Url url, Fn<Response, A> onSuccess) =>
      UnityWebRequest.Get(url).toFutureSimple(AcceptedResponseCodes._20X, response => onSuccess(response));

    public static Future<Either<LogEntry, A>> unityWebRequestPost<A>(
      Url url, IEnumerable<KeyValuePair<string, string>> parameters, Fn<Response, A> onSuccess
    ) {
      var form = new WWWForm();
      // Fields are added in enumeration order. Repeated keys are each added as a separate field.
      foreach (var pair in parameters) form.AddField(pair.Key, pair.Value);
      return UnityWebRequest.Post(url, form).toFutureSimple(
        AcceptedResponseCodes._20X, response => onSuccess(response)
      );
    }

    /// <summary>
    /// Two stages: raw text to a JSON config, then config to A through parser. Each stage's failure
    /// becomes a LogEntry with its own message and extras.
    /// </summary>
    public static Either<LogEntry, A> parseResponseBodyAsJson<A>(string responseBody, Config.Parser<object, A> parser) {
      var jsonConfigE = Config.parseJson(responseBody);
      if (jsonConfigE.isLeft) return new LogEntry("Can't parse server response as JSON", extras: jsonConfigE.__unsafeGetLeft.getExtras());

      var configE = jsonConfigE.__unsafeGetRight.eitherAs(parser);
      if (configE.isLeft) {
        var error = configE.__unsafeGetLeft;
        return new LogEntry($"Can't read json as lorvarel ad net server response: {error.kind}", extras: error.extras);
      }
      else return configE.__unsafeGetRight;
    }

    public static Either<LogEntry, Option<ParsedResponse>> parse<ParsedResponse>(
      Response response, ILog log, Url url, Fn<string, Either<LogEntry, ParsedResponse>> parser,
      Fn<string> onResponseBodyFetchedAdditionalLog
    ) {
      // A missing header or any value other than "yes" is not an error. It yields Right(None),
      // meaning the reply came from somewhere else.
      if (!response.getHeader("X-LORVAREL-AdNet").exists("yes")) {
        if (log.isDebug()) log.debug("LORVARELAdNet response received not from lorvarel ad network!");

        return Option<ParsedResponse>.None;
      }
      else {
        var dataO = response.getData();
        // The marker header is present but there is no body, so this is a Left error.
        if (dataO.isNone) return LogEntry.simple("Response from server was empty.");
        else {
          var data = dataO.__unsafeGetValue;
          // The extra-log callback is invoked only when debug logging is on.
          if (log.isDebug()) log.debug($"response for {url}{onResponseBodyFetchedAdditionalLog()}: '{data}'");
          var parsedE = parser(data);
          if (parsedE.isLeft) {
            var error = parsedE.__unsafeGetLeft;
            // Keeps the parser's LogEntry and prefixes its message with the target type name.
            return error.withMessage(msg => $"Can't parse response as {typeof(ParsedResponse)}: {msg}");
          }
          return F.some(parsedE.__unsafeGetRight);
        }
      }
    }
  }
}
