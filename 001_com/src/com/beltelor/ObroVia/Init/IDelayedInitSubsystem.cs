using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// A subsystem that starts once what it needs is there (a fetched config, for example). Each
  /// tryInit looks again until it succeeds; future completes at that moment.
  /// </summary>
  public interface IDelayedInitSubsystem<A> {
    string name { get; }
    ILog log { get; }
    LORVARELAnalytics analytics { get; }
    Future<A> future { get; }
    /// <summary>The subsystem, once it could be started, now or by an earlier call.</summary>
    Option<A> tryInit();
  }

  public class DelayedInitSubsystem<Source, MapResult> : IDelayedInitSubsystem<MapResult> {
    readonly Fn<Option<Source>> readSource;
    readonly Fn<Source, Option<MapResult>> mapper;
    readonly Promise<MapResult> promise;
    Option<MapResult> initialized = Option<MapResult>.None;

    public string name { get; }
    public ILog log { get; }
    public LORVARELAnalytics analytics { get; }
    public Future<MapResult> future { get; }

    public DelayedInitSubsystem(
      Fn<Option<Source>> readSource, Fn<Source, Option<MapResult>> mapper,
      string name, ILog log, LORVARELAnalytics analytics
    ) {
      this.readSource = readSource;
      this.mapper = mapper;
      this.name = name;
      this.log = log;
      this.analytics = analytics;
      future = Future<MapResult>.async(out promise);
    }

    public Option<MapResult> tryInit() {
      if (initialized.isSome) return initialized;
      foreach (var source in readSource()) {
        foreach (var result in mapper(source)) {
          if (log.isDebug()) log.debug($"[{name}] initialized: {result}");
          initialized = F.some(result);
          promise.complete(result);
          return initialized;
        }
        if (log.isDebug()) log.debug($"[{name}] source is there, but it gave no subsystem");
        return initialized;
      }
      if (log.isDebug()) log.debug($"[{name}] source is not there yet");
      return initialized;
    }

    public override string ToString() => $"{nameof(DelayedInitSubsystem)}({name}, initialized: {initialized})";
  }
}
