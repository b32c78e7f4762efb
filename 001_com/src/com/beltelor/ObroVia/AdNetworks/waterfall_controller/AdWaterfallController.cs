/*
 * Runs an ordered waterfall of ad networks: each waterfall entry has its own progress state, and
 * each network has a fetch state in adNetworkStates. A network with no entry in that dictionary
 * has not been started, or has been cleared. tryStartFetching starts the first eligible entry, and
 * fetch waits for the network's next status change or a timeout. onAdStatusChange either completes
 * a pending fetch or handles a status that arrives on its own. retrieveAd hands out the best ready
 * ad, or else a fallback, and wraps it so that consuming it updates state. checkStartFetching is
 * where control comes back after every completion, timeout and consumption: it may reset the cycle
 * and then starts the next fetch, while hasAd is recomputed on every state write.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public class AdWaterfallController<A> : IAdWaterfallController<A> {
    public IReadOnlyDictionary<AdNetwork, IAdNetworkState<A>> debugAdNetStates { get; }
    
    /// <summary>
    /// Equality and hashing use only network and value, so two Ads with different consumption
    /// callbacks still compare equal.
    /// </summary>
    public class Ad : AdWaterfallController.Ad<A>, IEquatable<Ad> {
      readonly Action onConsumed;

      public Ad(AdNetwork network, A value, Action onConsumed) {
        this.network = network;
        this.value = value;
        this.onConsumed = onConsumed;
      }

      public override string ToString() => $"{nameof(Ad)}({network}, {value})";

      public AdNetwork network { get; }
      public A value { get; }
      /// <summary>
      /// Runs the callback on every call; any guard against a second consumption lives inside the
      /// callback itself.
      /// </summary>
      public void consumed() => onConsumed();

      public bool Equals(Ad other) {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        return network == other.network && EqualityComparer<A>.Default.Equals(value, other.value);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((Ad) obj);
      }

      public override int GetHashCode() {
        unchecked {
          return ((ushort) network * 397) ^ EqualityComparer<A>.Default.GetHashCode(value);
        }
      }

      public static bool operator ==(Ad left, Ad right) => Equals(left, right);
      public static bool operator !=(Ad left, Ad right) => !Equals(left, right);
    }
    
    /// <summary>
    /// List order is priority: index 0 is tried first, and retrieveOutOfOrder ranks networks by
    /// their first index here. The same network may appear in more than one entry.
    /// </summary>
    readonly List<AdWaterfallEntry<A>> waterfall;
    /// <summary>
    /// A missing key means the network is clean, so notStartedIdx treats it as startable.
    /// </summary>
    readonly Dictionary<AdNetwork, IAdNetworkState<A>> adNetworkStates
      = new Dictionary<AdNetwork, IAdNetworkState<A>>();
    readonly AdWaterfallControllerConfig config;
    readonly AdFetchReport report;
    readonly ILog log;
    readonly ITimeContext timeContext;
    
    readonly IRxRef<bool> _hasAd = RxRef.a(false);
    public IRxVal<bool> hasAd => _hasAd;

    public Option<Tpl<AdNetwork, DateTime>> lastRetrievedAd { get; private set; } = F.none<Tpl<AdNetwork, DateTime>>();
    public Option<Tpl<AdNetwork, DateTime>> lastConsumedAd { get; private set; } = F.none<Tpl<AdNetwork, DateTime>>();

    readonly Fn<Option<Ad>> fallbackFunc;
    readonly IDisposableTracker tracker = new DisposableTracker();

    Duration lastReset; // Duration since startup
    /// <summary>
    /// Set by retrieveAd; it lets checkStartFetching reset without waiting for
    /// config.resetMinPeriod.
    /// </summary>
    bool retrievedAdInCurrentCycle;
    /// <summary>
    /// Keeps at most one pending reset timer.
    /// </summary>
    bool resetScheduled;
    /// <summary>
    /// Holds at most one pending promise per network; the next status change for that network
    /// removes and completes it.
    /// </summary>
    readonly IDictionary<AdNetwork, Promise<Option<A>>> requestedFetches
      = new Dictionary<AdNetwork, Promise<Option<A>>>();

    public AdWaterfallController(
      IEnumerable<AdWaterfallInit<A>> waterfall, 
      AdWaterfallControllerConfig config,
      AdFetchReport report,
      ILog log, Fn<Option<A>> retrieveFallbackAd, ITiming timing,
      ITimeContext timeContext = null
    ) {
      using (timing.frameScope("initial")) {
        // The resolved context is written back to the parameter too, so the lastReset line below
        // reads the non-null one.
        this.timeContext = timeContext = timeContext.orDefault();
        this.config = config;
        this.report = report;
        this.log = log;
        // Fallback ads are tagged AdNetwork.ADMOB and have a no-op consumption callback, so
        // consuming one never touches network state.
        fallbackFunc = retrieveFallbackAd.andThen(aOpt => aOpt.map(result =>
          new Ad(AdNetwork.ADMOB, result, () => { })
        ));
        debugAdNetStates = adNetworkStates.asReadOnly();
        lastReset = timeContext.passedSinceStartup;
      }
      using (timing.frameScope("waterfall create")) {
        var subscribedNetworks = new HashSet<AdNetwork>();
        this.waterfall = waterfall.Select(init => {
          // HashSet.Add returns false for a repeated network, so each network is subscribed once;
          // otherwise every status change would be handled once per duplicate entry.
          if (subscribedNetworks.Add(init.network)) {
            init.adStatusChanged.subscribe(tracker, adStatus =>
              onAdStatusChange(init.network, adStatus)
            );
          }
          return new AdWaterfallEntry<A>(init, AdWaterfallState.Initial);
        }).ToList();
      }
      using (timing.frameScope("tryStartFetching")) {
        tryStartFetching();
      }
    }

    /// <summary>
    /// When a fetch is pending for the network, the status only completes that promise, and the
    /// future callback in fetch does the state work. Otherwise the status arrived unrequested and
    /// is handled below.
    /// </summary>
    void onAdStatusChange(AdNetwork network, IAdStatus<A> adStatus) {
      if (log.isDebug()) log.debug($"{nameof(onAdStatusChange)}({network}): {adStatus}");
      
      // Looping over the removed option acts as an if-present; the return skips the unrequested
      // handling.
      foreach (var promise in requestedFetches.getAndRemove(network)) {
        // An expiry during a pending fetch is logged as illegal, but the promise is still
        // completed, with no value.
        if (adStatus.isAdExpired()) logIllegalStateSwitch(network, adStatus);
        foreach (var failure in adStatus.asFailure()) report(network, failure.reportState);
        promise.complete(adStatus.gotAdValue());
        return;
      }

      // Expiry is only valid for a network holding a ready ad. Removing its state makes it clean,
      // and reopening its Ongoing entries lets tryStartFetching fetch it again.
      if (adStatus.isAdExpired()) {
        if (!adNetworkHasAd(network)) {
          logIllegalStateSwitch(network, adStatus);
          return;
        }
        report(network, AdFetchReportState.AdExpired);
        adNetworkStates.Remove(network);
        changeWaterfallStateConditionally(network, AdWaterfallState.Ongoing, AdWaterfallState.Initial);
        tryStartFetching();
      }
      else {
        foreach (var adValue in adStatus.gotAdValue()) {
          report(network, AdFetchReportState.Start);
          onAdFetchCompleted(network, adValue);
          return;
        }
        // A failure for a clean or NoAd network is only reported. In any other state it is forced
        // to NoAd and its Consumed entries are reopened, so fetching can restart that network.
        foreach (var failure in adStatus.asFailure()) {
          if (adNetworkClean(network) || adNetworkNoAd(network)) {
            report(network, AdFetchReportState.Start);
            report(network, failure.reportState);
            // no need for checkStartFetching as it'll be called
            // on AdWaterfallController.retrieve
            return;
          }
          else {
            logIllegalStateSwitch(network, adStatus);
            
            setAdNetworkState(network, AdNetworkState<A>.NoAd.instance);
            // Sometimes ad network has a race condition issue
            // (TYNF-613) #ZuZftCrz, so we need to call tryStartFetching
            // to restart the dead ad.
            changeWaterfallStateConditionally(network, AdWaterfallState.Consumed, AdWaterfallState.Initial);
            tryStartFetching();
            return;
          }
        }
        // Reached only when the status is neither expired, nor carries a value, nor a failure.
        log.error(new ArgumentOutOfRangeException(
          nameof(adStatus), adStatus.ToString(), "Unknown ad state"
        ));
      }
    }

    void logIllegalStateSwitch(AdNetwork network, IAdStatus<A> adStatus) {
      log.error($"Illegal state switch for {network} from [{adNetworkStates.get(network)}] to [{adStatus}]");
      report(network, AdFetchReportState.IllegalStateSwitch);
    }
    
    /// <summary>
    /// Updates every entry of the network that is in the required state; other entries of the same
    /// network are left alone.
    /// </summary>
    void changeWaterfallStateConditionally(
      AdNetwork network, 
      AdWaterfallState requiredPreviousState, 
      AdWaterfallState changeTo
    ) {
      for (var i = 0; i < waterfall.Count; i++) {
        var state = waterfall[i];
        if (state.network == network && state.state == requiredPreviousState) state.state = changeTo;
      }
    }

    /// <summary>
    /// Prefers the waterfall-order ready ad, then any network holding a value, then the fallback.
    /// The outer wrapper records lastConsumedAd for every kind of ad.
    /// </summary>
    public Option<Ad> retrieveAd() {
      var retrieved = ((
        retrieveNormal() || retrieveOutOfOrder() 
      ).map(t => t.ua((network, value) => {
        if (log.isDebug()) log.debug($"{nameof(retrieveAd)}({network}): {value}");
        // Marking the network Retrieved and calling checkStartFetching lets other entries refill
        // while this ad is out.
        retrievedAdInCurrentCycle = true;
        setAdNetworkState(network, AdNetworkState<A>.Retrieved.instance);
        checkStartFetching();
        // Captured per Ad, so a second consumption only logs an error. checkStartFetching still
        // runs either way.
        var consumed = false;
        return new Ad(network, value, () => {
          if (consumed) log.error($"Trying to consume {network} when it already was consumed");
          else {
            if (log.isDebug()) log.debug($"Consumed {network}");
            consumed = true;
            // The state is dropped only if it still reports isConsuming, so a state that changed
            // after retrieval is kept.
            var setToNoAd = 
              adNetworkStates.get(network)
              .map(st => st.isConsuming())
              .getOrElse(false);
            if (setToNoAd) adNetworkStates.Remove(network);
          }
          checkStartFetching();
        });
      })) || fallbackFunc()
      ).map(ad => new Ad(ad.network, ad.value, () => {
        // The existing comment means the inner callback runs first, so network state is updated
        // before the timestamp is recorded.
        ad.consumed(); // giving end state to the inner version
        lastConsumedAd = F.some(F.t(ad.network, DateTime.Now));
      }));

      foreach (var ad in retrieved) {
        // Records a local wall-clock time for any returned ad, including the fallback.
        lastRetrievedAd = F.some(F.t(ad.network, DateTime.Now));
      }

      return retrieved;
    }

    /// <summary>
    /// Takes the first non-consumed entry whose network is Ready, and marks it Consumed so the next
    /// call moves further down the waterfall.
    /// </summary>
    Option<Tpl<AdNetwork, A>> retrieveNormal() => readyIdxAndValue.map(t => t.ua((idx, a) => {
      if (log.isDebug()) log.debug($"{nameof(retrieveNormal)}({nameof(idx)}={idx}): {a}");
      var entry = waterfall[idx];
      entry.state = AdWaterfallState.Consumed;
      return F.t(entry.network, a);
    }));

    // We need to find consumable network that has highest priority
    // in the waterfall that was not there to begin with.
    Option<Tpl<AdNetwork, A>> retrieveOutOfOrder() {
      // Covers values that retrieveNormal can't reach. For example, with waterfall [X, Y] where
      // both entries are already Consumed and Y later gets a value from a status change,
      // retrieveNormal finds nothing and this returns Y with priority 1. Waterfall entries are not
      // changed here.
      var best = adNetworkStates.collect(kv =>
        kv.Value.value.flatMap(a =>
          // Just find index in waterfall
          waterfall.indexWhere(e => e.network == kv.Key)
            .map(priority => F.t(a, kv.Key, new AdNetworkPriority(priority)))
        )
      ).minBy(Comparable.integer, _ => _._3.priority);
      if (log.isDebug()) log.debug($"{nameof(retrieveOutOfOrder)}: {best}");
      return best.map(t => F.t(t._2, t._1));
    }

    void recalculateHasAd() => 
      _hasAd.value = adNetworkStates.Values.Any(s => s.value.isDefined);

    /// <summary>
    /// Entries whose network is fetching or consuming keep their state. Every other entry goes back
    /// to Initial, and its network state is removed unless it is Ready, so NoAd and delayed
    /// networks become clean and are fetched again.
    /// </summary>
    void reset() {
      retrievedAdInCurrentCycle = false;
      for (var i = 0; i < waterfall.Count; i++) {
        var entry = waterfall[i];
        // PERF: double lookup
        if (adNetworkStates
          .get(entry.network)
          .exists(a => a.isFetching() || a.isConsuming())
        ) continue;
        // We need to stop counting this entry as "consumed".
        entry.state = AdWaterfallState.Initial;
        var shouldRemove = 
          !adNetworkStates
            .get(entry.network)
            .exists(a => a.isReady());
        if (shouldRemove) adNetworkStates.Remove(entry.network);
      }
      lastReset = timeContext.passedSinceStartup;
      recalculateHasAd();
    }
    
    /// <summary>
    /// Does nothing while an undelayed fetch is running or an ad awaits consumption, which keeps at
    /// most one active fetch chain.
    /// </summary>
    void checkStartFetching() {
      if (
        !hasUndelayedAdsFetching && 
        !waitingForConsume
      ) {
        if (shouldReset) {
          var passedSinceReset = timeContext.passedSinceStartup - lastReset;
          // Example: with resetMinPeriod 30s and 10s since the last reset, and nothing retrieved,
          // a timer is set for 20s and then re-enters this method.
          if (passedSinceReset >= config.resetMinPeriod || retrievedAdInCurrentCycle) reset();
          else if (!resetScheduled) {
            resetScheduled = true;
            timeContext.after(
              config.resetMinPeriod - passedSinceReset, 
              () => {
                resetScheduled = false;
                checkStartFetching();
              }, 
              "reset"
            );
          }
        }
        // Runs whether or not a reset happened, so entries that are still open keep being started.
        tryStartFetching();
      }
    }

    void tryStartFetching() {
      if (log.isDebug()) log.debug($"{nameof(tryStartFetching)} invoked");
      
      // The option is read once, so at most one entry is started per call; the rest wait for the
      // next checkStartFetching.
      foreach (var idx in notStartedIdx) {
        var entry = waterfall[idx];
        if (log.isDebug()) log.debug($"{nameof(tryStartFetching)}({nameof(notStartedIdx)}={idx}): {entry}");
        entry.state = AdWaterfallState.Ongoing;
        // A network that already holds a ready ad needs no fetch, and its entry is just marked
        // Ongoing.
        if (adNetworkHasAd(entry.network)) {
          // We don't need to fetch and so we *don't* call checkStartFetching
          // here as this method is called within checkStartFetching in an
          // infinite loop.
          recalculateHasAd();
        }
        else {
          setAdNetworkState(entry.network, AdNetworkState<A>.Started.instance);
          if (log.isDebug()) 
            log.debug($"{nameof(tryStartFetching)} starting fetching " +
                      $"{nameof(entry)}={waterfall[idx]}," +
                      $" state={adNetworkStates[entry.network]}");
          fetch(idx, entry.network, entry.init, () => entry.state.ToString());
        }
      }
    }

    void fetch(int idx, AdNetwork network, AdWaterfallInit<A> init, Fn<string> stateStr) {
      // Only logged: the new promise then replaces the old one in requestedFetches.
      if (requestedFetches.ContainsKey(network)) {
        log.error($"Trying to fetch [{network}] when previous fetch of same network was not completed");
      }
      var f = Future<Option<A>>.async(out var promise);
      // Stored before startFetch, so a status change raised during startFetch already finds the
      // promise.
      requestedFetches[network] = promise;
      init.startFetch();
      report(network, AdFetchReportState.Start);
      f.onComplete(
        result => {
          if (log.isDebug()) log.debug(
            $"{nameof(tryStartFetching)} fetchF callback for ({nameof(notStartedIdx)}={idx}), " +
            $"{network}, {stateStr()}), {nameof(result)}={result}"
          );
          // Completion sets Ready or NoAd and then re-enters checkStartFetching to move the
          // waterfall on.
          onAdFetchCompleted(network, result);
          checkStartFetching();
        }
      );
      // race condition is when it's already completed (we don't care about cancel)
      f.timeout(config.adFetchTimeout, timeContext).onFailure(duration => {
        if (log.isDebug()) log.debug(
          $"{nameof(tryStartFetching)} fetchF callback timeout {duration} for " +
          $"({nameof(notStartedIdx)}={idx}), {network}, {stateStr()})"
        );
        // After a timeout the network is marked delayed and checkStartFetching runs again; the
        // original future may still complete later and set Ready.
        setAdNetworkDelayedState(network);
        checkStartFetching();
      });
    }

    void onAdFetchCompleted(AdNetwork network, Option<A> result) {
      if (log.isDebug()) log.debug(
        $"{nameof(onAdFetchCompleted)} for {network}: {nameof(result)}[{result}]"
      );
      // Looping over the option acts as an if-present; with no value the network becomes NoAd.
      foreach (var adValue in result) {
        onAdFetchCompleted(network, adValue);
        return;
      }
      setAdNetworkState(network, AdNetworkState<A>.NoAd.instance);
    }

    void onAdFetchCompleted(AdNetwork network, A result) {
      if (log.isDebug()) log.debug(
        $"{nameof(onAdFetchCompleted)} for {network}: {nameof(result)}[{result}]"
      );
      // A value that arrives while one is already held is ignored, so Done is reported once per
      // ad.
      if (getReady(network).isNone) {
        report(network, AdFetchReportState.Done);
        setAdNetworkState(network, AdNetworkState.ready(result));
      }
    }

    void setAdNetworkDelayedState(AdNetwork network) {
      report(network, AdFetchReportState.Delayed);
      setAdNetworkState(network, AdNetworkState<A>.StartedDelayed.instance);
    }

    /// <summary>
    /// The checks below only log. The new state is always written, and hasAd is recomputed.
    /// </summary>
    void setAdNetworkState(AdNetwork network, IAdNetworkState<A> state) {
      if (log.isDebug()) log.debug(
        $"{nameof(setAdNetworkState)}, setting {network} state from {adNetworkStates.get(network)} " +
        $"to {state}"
      );
      var current = adNetworkStates.get(network);
      // Anti-crash code for illegal state changes.
      if (state.isDelayed()) {
        // Delayed may follow only Started, consuming only Ready, and Ready may not follow Ready.
        if (!current.exists(s => s.isStarted())) illegalStateChange(network, current, state);
      }
      else if (state.isConsuming()) {
        if (!current.exists(s => s.isReady())) illegalStateChange(network, current, state);
      }
      else if (state.isReady()) {
        if (current.exists(s => s.isReady())) illegalStateChange(network, current, state);
      }
      adNetworkStates[network] = state;
      recalculateHasAd();
    }

    void illegalStateChange(AdNetwork network, Option<IAdNetworkState<A>> from, IAdNetworkState<A> to) {
      log.error($"illegal state change: {network} from [{from}] to [{to}]");
    }

    /// <summary>
    /// Picks the first non-consumed entry whose network is clean or already holds a ready ad.
    /// </summary>
    Option<int> notStartedIdx =>
      waterfall.indexWhere(entry => 
        !entry.consumed && (adNetworkClean(entry.network) || adNetworkHasAd(entry.network))
      );

    Option<int> readyIdx =>
      waterfall.indexWhere(entry => {
        if (entry.consumed) return false;
        var state = adNetworkStates.get(entry.network);
        return state.exists(a => a.isReady());
      });

    Option<Tpl<int, A>> readyIdxAndValue =>
      readyIdx.map(idx => F.t(idx, adNetworkStates[waterfall[idx].network].value.get));

    Option<A> getReady(AdNetwork network) {
      var state = adNetworkStates.get(network);
      return state.flatMap(s => s.value);
    }

    /// <summary>
    /// True when every entry is either consumed with its network not consuming, or its network is
    /// delayed or has no ad; &amp;&amp; binds tighter than || here.
    /// </summary>
    bool shouldReset => waterfall.All(e => {
      var state = adNetworkStates.get(e.network);
      return e.state == AdWaterfallState.Consumed && !state.exists(a => a.isConsuming())
        || state.exists(a => a.isDelayed() || a.noAd());
    });

    /// <summary>
    /// Counts only states that report isStarted.
    /// </summary>
    bool hasUndelayedAdsFetching => adNetworkStates.Any(kv => kv.Value.isStarted());

    bool waitingForConsume => adNetworkStates.Any(kv => kv.Value.isConsuming());

    bool adNetworkClean(AdNetwork network) => !adNetworkStates.ContainsKey(network);

    bool adNetworkHasAd(AdNetwork network) {
      var state = adNetworkStates.get(network);
      return state.exists(s => s.isReady());
    }

    bool adNetworkNoAd(AdNetwork network) {
      var state = adNetworkStates.get(network);
      return state.exists(s => s.noAd());
    }

    /// <summary>
    /// For each entry this gives the network, then either its waterfall state or its network's
    /// state depending on whether the entry is Ongoing, then whether a ready value exists.
    /// </summary>
    public DebugState<A> debugState() => new DebugState<A>(
      hasAd.value,
      waterfall.Select(state => F.t(
        state.network,
        Either.opt(
          state.state == AdWaterfallState.Ongoing,
          state.state, () => adNetworkStates.a(state.network)
        ),
        getReady(state.network).isSome.asHasAd()
      )).ToImmutableList()
    );
  }
}
