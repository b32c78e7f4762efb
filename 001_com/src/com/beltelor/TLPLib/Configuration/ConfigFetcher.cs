using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Configuration {
  /// <summary>Why a config could not be fetched from a URL.</summary>
  public class ConfigFetchError {
    public readonly ConfigFetcher.UrlWithContext url;
    public readonly string message;

    public ConfigFetchError(ConfigFetcher.UrlWithContext url, string message) {
      this.url = url;
      this.message = message;
    }

    public override string ToString() => $"{GetType().Name}({url.url}: {message})";
  }

  /// <summary>The request itself failed (network error or an HTTP error status).</summary>
  public class ConfigWWWError : ConfigFetchError {
    public ConfigWWWError(ConfigFetcher.UrlWithContext url, string message) : base(url, message) { }
  }

  /// <summary>Downloads config files over HTTP.</summary>
  public static class ConfigFetcher {
    /// <summary>A URL with the log tags and extras that go with errors about it.</summary>
    public class UrlWithContext {
      public readonly Uri url;
      public readonly ImmutableArray<Tpl<string, string>> tags, extras;

      public UrlWithContext(Uri url, ImmutableArray<Tpl<string, string>> tags, ImmutableArray<Tpl<string, string>> extras) {
        this.url = url;
        this.tags = tags;
        this.extras = extras;
      }

      public override string ToString() => url.ToString();
    }

    /// <summary>A finished request and its response headers (names compared ignoring case).</summary>
    public class WWWWithHeaders {
      public readonly WWW www;
      public readonly IDictionary<string, string> headers;

      public WWWWithHeaders(WWW www, IDictionary<string, string> headers) {
        this.www = www;
        this.headers = headers;
      }
    }

    public class Fetch {
      public readonly UrlWithContext url;
      public Fetch(UrlWithContext url) { this.url = url; }

      /// <summary>Starts the request; it fails with an error when it takes longer than timeout.</summary>
      public Tpl<UrlWithContext, Future<Either<ConfigFetchError, WWWWithHeaders>>> withTimeout(Duration timeout) {
        var future = Future<Either<ConfigFetchError, WWWWithHeaders>>.async(out var promise);
        var www = new WWW(url.url.ToString());
        var deadline = Time.realtimeSinceStartup + timeout.seconds;
        ASync.EveryFrame(() => {
          if (www.isDone) {
            promise.complete(
              www.error != null
                ? Either<ConfigFetchError, WWWWithHeaders>.Left(new ConfigWWWError(url, www.error))
                : Either<ConfigFetchError, WWWWithHeaders>.Right(new WWWWithHeaders(www, www.responseHeaders))
            );
            return false;
          }
          if (Time.realtimeSinceStartup >= deadline) {
            www.Dispose();
            promise.complete(Either<ConfigFetchError, WWWWithHeaders>.Left(
              new ConfigFetchError(url, $"timed out after {timeout.seconds}s")
            ));
            return false;
          }
          return true;
        });
        return F.t(url, future);
      }
    }

    public static Fetch fetch(UrlWithContext url) => new Fetch(url);

    /// <summary>Fails a fetch whose response does not carry header with the expected value.</summary>
    public static Tpl<UrlWithContext, Future<Either<ConfigFetchError, WWWWithHeaders>>> checkingServerHeader(
      Tpl<UrlWithContext, Future<Either<ConfigFetchError, WWWWithHeaders>>> fetch, string header, string expectedValue
    ) => F.t(fetch._1, fetch._2.map(e => {
      if (e.isLeft) return e;
      var response = e.__unsafeGetRight;
      return response.headers.TryGetValue(header, out var value) && value == expectedValue
        ? e
        : Either<ConfigFetchError, WWWWithHeaders>.Left(new ConfigFetchError(
          fetch._1, $"expected header {header}={expectedValue}, got {(value ?? "none")}"
        ));
    }));
  }
}
