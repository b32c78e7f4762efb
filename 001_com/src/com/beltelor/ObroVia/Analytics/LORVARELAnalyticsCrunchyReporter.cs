/*
 * Builds a Crunchy request from each event, starts sending it on a coroutine and returns at once
 * with a lazily wrapped future that the coroutine completes when the collector answers. The
 * void-returning stage form lets the same object sit in pipelines that ignore the answer; it calls
 * the result-returning report and drops its value.
 */
using System.Collections;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Sends each event to the Crunchy collector as soon as it is reported. The result completes
  /// with true when the collector answered without an error.
  /// </summary>
  public class LORVARELAnalyticsCrunchyReporter :
    LORVARELAnalyticsPipelineStage<ICrunchyEvent, LazyVal<Future<bool>>>,
    LORVARELAnalyticsPipelineStage<ICrunchyEvent> {
    readonly CrunchyParams crunchyParams;
    readonly ILog log;

    public LORVARELAnalyticsCrunchyReporter(CrunchyParams crunchyParams, ILog log) {
      this.crunchyParams = crunchyParams;
      this.log = log;
    }

    public LazyVal<Future<bool>> report(ICrunchyEvent data) {
      var request = CrunchyRequest.build(crunchyParams, data.crunchy);
      if (log.isDebug()) log.debug($"{nameof(LORVARELAnalyticsCrunchyReporter)}: {request}");
      // The promise goes to send; the future is returned before the request finishes, so callers
      // may wait on it or ignore it.
      var future = Future<bool>.async(out var promise);
      ASync.StartCoroutine(send(request, promise));
      return F.lazyLift(future);
    }

    IEnumerator send(CrunchyRequest request, Promise<bool> promise) {
      var www = request.send();
      yield return www;
      // Any non-empty error counts as failure and completes the future with false rather than
      // failing it.
      var success = string.IsNullOrEmpty(www.error);
      if (!success && log.isWarn()) log.warn($"Crunchy request {request} failed: {www.error}");
      promise.complete(success);
    }

    void LORVARELAnalyticsPipelineStage<ICrunchyEvent>.report(ICrunchyEvent data) {
      report(data);
    }
  }
}
