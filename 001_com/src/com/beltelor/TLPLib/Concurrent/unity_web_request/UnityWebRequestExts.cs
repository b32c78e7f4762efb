using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine.Networking;

namespace com.beltelor.TLPLib.Concurrent.unity_web_request {
  /// <summary>The HTTP status codes that count as success.</summary>
  public sealed class AcceptedResponseCodes {
    public static readonly AcceptedResponseCodes _20X = new AcceptedResponseCodes(200, 201, 202, 203, 204, 205, 206);

    public readonly ImmutableHashSet<long> codes;

    public AcceptedResponseCodes(params long[] codes) { this.codes = ImmutableHashSet.Create(codes); }

    public bool contains(long code) => codes.Contains(code);
    public override string ToString() => $"{nameof(AcceptedResponseCodes)}({string.Join(", ", codes)})";
  }

  /// <summary>The request could not reach the server.</summary>
  public struct NoInternetError {
    public readonly string message;
    public NoInternetError(string message) { this.message = message; }
    public override string ToString() => $"{nameof(NoInternetError)}({message})";
  }

  /// <summary>Why a web request failed: a log entry for errors, or no connection at all.</summary>
  public struct WebRequestError {
    public readonly Either<LogEntry, NoInternetError> message;
    public WebRequestError(Either<LogEntry, NoInternetError> message) { this.message = message; }

    public LogEntry toLogEntry() => message.fold(e => e, e => LogEntry.simple(e.message, reportToErrorTracking: false));
    public override string ToString() => $"{nameof(WebRequestError)}({message})";
  }

  public static class UnityWebRequestExts {
    /// <summary>Sends the request; completes with the mapped request if it answered with an accepted
    /// code, with the error otherwise.</summary>
    public static Future<Either<WebRequestError, A>> toFuture<A>(
      this UnityWebRequest req, AcceptedResponseCodes acceptedResponseCodes, Fn<UnityWebRequest, A> onSuccess
    ) => Future<Either<WebRequestError, A>>.async(p => {
      var op = req.SendWebRequest();
      op.completed += _ => {
        if (req.isNetworkError) {
          p.complete(Either<WebRequestError, A>.Left(new WebRequestError(
            Either<LogEntry, NoInternetError>.Right(new NoInternetError(req.error))
          )));
        }
        else if (!acceptedResponseCodes.contains(req.responseCode)) {
          var extras = ImmutableArray.Create(
            F.t("url", req.url), F.t("response-code", req.responseCode.ToString()), F.t("error", req.error ?? "")
          );
          p.complete(Either<WebRequestError, A>.Left(new WebRequestError(Either<LogEntry, NoInternetError>.Left(
            new LogEntry($"Received response code {req.responseCode} was not in {acceptedResponseCodes}", extras: extras)
          ))));
        }
        else p.complete(Either<WebRequestError, A>.Right(onSuccess(req)));
        req.Dispose();
      };
    });

    /// <summary>As toFuture, with the error as a log entry.</summary>
    public static Future<Either<LogEntry, A>> toFutureSimple<A>(
      this UnityWebRequest req, AcceptedResponseCodes acceptedResponseCodes, Fn<UnityWebRequest, A> onSuccess
    ) => req.toFuture(acceptedResponseCodes, onSuccess).map(e => e.mapLeft(err => err.toLogEntry()));

    /// <summary>The text that came back, if any.</summary>
    public static Option<string> data(this UnityWebRequest req) {
      var handler = req.downloadHandler;
      return handler == null ? Option<string>.None : F.opt(handler.text);
    }
  }
}
