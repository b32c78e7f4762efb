/*
 * Turns an ad network's load and show callbacks, plus a stream of cache results, into waterfall
 * initializers for banner, interstitial and rewarded ads. The synchronous builders wrap show in an
 * availability check and all end in waterfallFns. waterfallFns merges the network's cache results
 * with a local subject and maps each result to an ad status. The async builders take Futures of
 * the network's functions: cache calls wait until the future completes, and show logs an error if
 * the future has not completed yet. Also provided are debug-console entries, a polling
 * availability checker, tablet detection and debug logging helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Ads;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace com.beltelor.ObroVia.AdNetworks {
  using com.beltelor.TLPLib.Reactive;
  public abstract class AdNetworkProviderHelpers {
    /// <summary>
    /// Every BannerCfg.Type value, read once through EnumUtils when the class is first used.
    /// </summary>
    public static readonly ImmutableArray<BannerCfg.Type> bannerTypes =
      EnumUtils.GetValues<BannerCfg.Type>().ToImmutableArray();

    /// <summary>
    /// On Android the activity decides; elsewhere the screen diagonal in inches is estimated. For
    /// example, 1536x2048 at 264 dpi gives about 5.82 and 7.76 inches, a diagonal of about 9.7, so
    /// it counts as a tablet.
    /// </summary>
    public static bool isTablet {
      get {
        if (Application.platform == RuntimePlatform.Android) return AndroidActivity.isTablet;
        // based on http://stackoverflow.com/questions/2193457/can-i-detect-if-an-android-view-is-on-a-tablet
        var wi = Screen.width / Screen.dpi;
        var hi = Screen.height / Screen.dpi;
        // Pythagoras on width and height in inches gives the diagonal, which is compared against 6
        // inches.
        var size = Mathf.Sqrt(wi * wi + hi * hi);
        const float minTabletSize = 6f;

        // The isDebug guard avoids building the interpolated string when debug logging is off.
        if (Log.d.isDebug())
          Log.d.debug(
            $"isTablet: w={Screen.width} h={Screen.height} xdpi={Screen.dpi} ydpi={Screen.dpi} " +
            $"size={size} divw={wi} divh={hi}"
          );
        return size >= minTabletSize;
      }
    }

    /// <summary>
    /// Writes "network|prefix: value" at debug level and skips formatting entirely when debug is
    /// disabled.
    /// </summary>
    public static void log<A>(AdNetwork network, string prefix, A a) {
      if (Log.d.isDebug()) Log.d.debug($"{network}|{prefix}: {a}");
    }

    public static Act<A> loggerAct<A>(AdNetwork network, string prefix) =>
      a => AdNetworkProviderHelpers.log(network, prefix, a);

    /// <summary>
    /// Adapts the library's Act delegate to a plain System.Action by binding its Invoke method.
    /// </summary>
    public static Action<A> logger<A>(AdNetwork network, string prefix) =>
      loggerAct<A>(network, prefix).Invoke;

    public static void log0(AdNetwork network, string prefix) {
      if (Log.d.isDebug()) Log.d.debug($"{network}|{prefix}");
    }

    public static Action logger0(AdNetwork network, string prefix) =>
      () => log0(network, prefix);

    /// <summary>
    /// Same as the overload below, but with AdNetworkSignals.empty as the signals.
    /// </summary>
    public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data) =>
      new AdNetworkProvider.Factory<Data>.InitializerResult(data, AdNetworkSignals.empty);

    public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data, AdNetworkSignals signals) =>
      new AdNetworkProvider.Factory<Data>.InitializerResult(data, signals);

    /// <summary>
    /// Polls check on a coroutine and mirrors its result into a boolean reactive value that starts
    /// as false. Returns a read-only view of that value together with the coroutine handle, so the
    /// caller can stop polling.
    /// </summary>
    public static Tpl<IRxVal<bool>, Coroutine> intervalChecker(Fn<bool> check, float delayS = 1, float multiplier = 2, float maxDelayS=60) {
      var rx = RxRef.a(false);
      var cor = ASync.StartCoroutine(intervalCheckerCoroutine(rx, check, delayS, multiplier, maxDelayS));
      return F.t(rx.asVal(), cor);
    }

    private static IEnumerator intervalCheckerCoroutine(IRxRef<bool> rx, Fn<bool> check, float delayS, float multiplier, float maxDelayS) {
      // A single one-second wait object, reused for every poll while an ad is available.
      var waitWhenHasAd = new WaitForSecondsRealtimeReusable(1);
      var currentDelay = delayS;
      var currentIdx = 0;
      while(true) {
        // currentIdx counts consecutive failed polls and scales the next delay.
        currentIdx++;
        if (check()) {
          rx.value = true;
          // A success resets the counter, so the back-off starts again from the bottom after the
          // next miss.
          currentIdx = 0;
          // Whenever we have ad, check every second for a new one.
          yield return waitWhenHasAd;
        }
        else {
          rx.value = false;
          // With the defaults (1, 2, 60), successive misses wait 1, 2, 4, 6, 8 seconds and so on.
          // The growth is linear in currentIdx, and the wait is capped at 60.
          yield return new WaitForSecondsRealtimeReusable(currentDelay);
        }
        // Computed after every iteration; it takes effect on the next failed poll.
        currentDelay = Math.Min(delayS * multiplier * currentIdx, maxDelayS);
      }
    }

    public static void registerBannerDConsole(
      DConsoleRegistrar r, string name, Fn<IStandardBanner> create
    ) {
      // Shared by all the closures below. Entries registered later read it at the moment they are
      // invoked, so they see a banner made by Create.
      IStandardBanner banner = null;

      // Each Create replaces the stored reference; a previous banner is not destroyed here.
      r.register($"Create {name}", () => banner = create());
      r.register($"Load {name}", () => F.opt(banner), b => b.load());
      foreach (var visible in DConsole.bools) {
        r.register($"{name} visible={visible}", () => F.opt(banner), ban => ban.setVisibility(visible));
      }
      // After destroy, the variable is cleared so the other entries stop targeting the destroyed
      // banner.
      r.register($"Destroy {name}", () => F.opt(banner), b => {
        b.destroy();
        banner = null;
      });
    }

    public static void registerInterstitialDConsole(
      DConsoleRegistrar r, string name, Fn<IStandardInterstitial> create
    ) {
      IStandardInterstitial interstitial = null;
      // A single object-provider shared by the Load, ready and Show entries; it reads the current
      // interstitial each time it is used.
      var objFactory = new HasObjFn<IStandardInterstitial>(() => F.opt(interstitial));

      r.register($"Create {name}", () => interstitial = create());
      r.register($"Load {name}", objFactory, a => a.load());
      r.register($"{name} ready?", objFactory, a => a.ready);
      r.register($"Show {name}", objFactory, a => a.show());
    }


    // FACTORIES
    public static BannerFns standardBannerFns(AdNetwork NETWORK, IStandardBanner banner, IObservable<CacheResult> bannerLoaded)
      => bannerFns(
        NETWORK, banner.load, 
        () => banner.setVisibility(true),
        () => banner.setVisibility(false),
        bannerLoaded,
        F.none<CheckIfHasAdNow>()
      );

    /// <summary>
    /// The show function reports failCheck instead of calling show when the check says no ad is
    /// available. The caller's original option, not the defaulted check, goes to waterfallFns. A
    /// None there therefore means caching always calls cache instead of reporting an ad at once.
    /// </summary>
    public static BannerFns bannerFns(
      AdNetwork network, Action cache, Action show, Action hide, IObservable<CacheResult> cacheResult,
      Option<CheckIfHasAdNow> checkIfHasAdNow
    ) {
      // With no check given, availability is assumed, so show always proceeds.
      var localCheck = checkIfHasAdNow.getOrElse(() => new CheckIfHasAdNow(() => true));
      var showHideFns = new BannerShowHideFns(
        () => {
          if (localCheck()) {
            show();
            return AdShowResult.success;
          }
          Log.d.error($"Called show banner for [{network}] but it was not available");
          return AdShowResult.failCheck;
        },
        hide
      );
      return new BannerFns(waterfallFns(network, cache, showHideFns, cacheResult, checkIfHasAdNow));
    }

    /// <summary>
    /// Every show creates a new banner and loads it, and hide destroys it; nothing is loaded ahead
    /// of time.
    /// </summary>
    public static BannerFns bannerFnsWithoutCachingCreateAndDestroy(AdNetwork NETWORK, Fn<IStandardBanner> create) =>
      bannerFnsWithoutCachingCreateAndDestroy(
        NETWORK,
        () => {
          var ban = create();
          ban.load();
          return ban;
        }, 
        banner => banner.destroy()
      );

    /// <summary>
    /// With preload, one banner is created up front and reused: cache loads it, and show and hide
    /// toggle its visibility.
    /// </summary>
    public static BannerFns bannerFnsWithPreloading(
      AdNetwork NETWORK, Fn<IStandardBanner> createBanner, Fn<IObservable<CacheResult>> createCacheResult,
      bool preload,
      bool filterCacheResultsWhileShowing
    ) {
      // Without preload, this falls back to create-on-show and destroy-on-hide, and
      // createCacheResult is never called.
      if (!preload) return bannerFnsWithoutCachingCreateAndDestroy(NETWORK, createBanner);

      var banner = createBanner();
      // Shared by the show and hide closures and the cache-result filter below.
      var isShowing = false;
      var cacheResult = createCacheResult();
      // When filterCacheResultsWhileShowing is set, cache results that arrive while the banner is
      // visible are dropped.
      return bannerFns(NETWORK, 
        () => banner.load(),
        () => {
          isShowing = true;
          banner.setVisibility(true);
        },
        () => {
          isShowing = false;
          banner.setVisibility(false);
        },
        filterCacheResultsWhileShowing ? cacheResult.filter(_ => !isShowing) : cacheResult,
        F.none<CheckIfHasAdNow>()
      );
    }

    /// <summary>
    /// Here cache loads nothing. It reports an ad right away if no banner exists yet, and stays
    /// silent while one exists. show creates a banner only when none is held, and hide destroys it
    /// and clears the slot.
    /// </summary>
    public static BannerFns bannerFnsWithoutCachingCreateAndDestroy<A>(
      AdNetwork NETWORK, Fn<A> create, Act<A> destroy
    ) {
      var cacheResult = new Subject<CacheResult>();
      var bannerOpt = Option<A>.None;

      return bannerFns(
        NETWORK, 
        () => {
          // Pushing on the local subject lets the waterfall treat the network as having an ad
          // immediately.
          if (bannerOpt.isNone) cacheResult.push(CacheResult.Ad);
        },
        () => {
          // The guard stops repeated show calls from creating a second banner.
          if (bannerOpt.isNone) bannerOpt = create().some();
        },
        () => {
          // Iterating the Option runs the body at most once, only when a banner is held.
          foreach (var banner in bannerOpt) {
            destroy(banner);
            bannerOpt = Option<A>.None;
          }
        },
        cacheResult,
        F.none<CheckIfHasAdNow>()
      );
    }

    /// <summary>
    /// adEventListeners is optional. When given, it is subscribed to the report before show, so
    /// events raised during show reach it.
    /// </summary>
    public static InterstitialFns standardInterstitialFns(
      AdNetwork NETWORK, IStandardInterstitial interstitial, IObservable<CacheResult> interstitialLoaded,
      SingleSubscriberAdEventListeners adEventListeners = null
    )
      => interstitialFns(
        NETWORK, interstitial.load, 
        report => {
          adEventListeners?.subscribe(report);
          interstitial.show();
        },
        interstitialLoaded,
        F.some<CheckIfHasAdNow>(() => interstitial.ready)
      );

    /// <summary>
    /// Each show returns a future that completes with the fullyWatched flag of the first adWatched
    /// event after it.
    /// </summary>
    public static RewardedFns standardRewardedFns(
      AdNetwork NETWORK, IStandardRewarded rewarded, IObservable<CacheResult> incentivizedLoaded
    )
      => rewardedFns(
        NETWORK, rewarded.load,
        () => Future.a<bool>(p => {
          // Declared as null first so the lambda can refer to itself when unsubscribing.
          Action<bool> onRewardCompleted = null;
          onRewardCompleted = fullyWatched => {
            p.complete(fullyWatched);
            // Removing the handler keeps a later ad's event from completing this, already
            // finished, future again.
            rewarded.adWatched -= onRewardCompleted;
          };
          // The handler is attached before show, so an event raised during show is not missed.
          rewarded.adWatched += onRewardCompleted;
          rewarded.show();
        }),
        incentivizedLoaded,
        F.some<CheckIfHasAdNow>(() => rewarded.ready)
      );

    /// <summary>
    /// Same wrapping as bannerFns, but show receives the ReportAdEvents from the waterfall.
    /// </summary>
    public static InterstitialFns interstitialFns(
      AdNetwork network, Action cache, ShowInterstitialSimpleFn show, IObservable<CacheResult> cacheResult,
      Option<CheckIfHasAdNow> checkIfHasAdNow
    ) {
      var localCheck = checkIfHasAdNow.getOrElse(() => new CheckIfHasAdNow(() => true));
      return new InterstitialFns(waterfallFns(
        network, cache,
        new ShowInterstitialFn(
          (ReportAdEvents report) => {
            if (localCheck()) {
              show(report);
              return AdShowResult.success;
            }
            Log.d.error($"Called show interstitial for [{network}] but it was not available");
            return AdShowResult.failCheck;
          }
        ),
        cacheResult, checkIfHasAdNow
      ));
    }

    public static RewardedFns rewardedFns(
      AdNetwork network, Action cache, Fn<Future<bool>> show, IObservable<CacheResult> cacheResult,
      Option<CheckIfHasAdNow> checkIfHasAdNow
    ) {
      // An unavailable ad yields AdShowFailure.general here, not failCheck as in the banner and
      // interstitial builders.
      var localCheck = checkIfHasAdNow.getOrElse(() => new CheckIfHasAdNow(() => true));
      return new RewardedFns(waterfallFns(
        network, cache,
        new ShowRewardedFn(() => {
          if (localCheck()) {
            return new AdShowResult<Future<bool>>(show());
          }
          Log.d.error($"Called show incentivized for [{network}] but it was not available");
          return new AdShowResult<Future<bool>>(AdShowFailure.general);
        }),
        cacheResult, checkIfHasAdNow
      ));
    }

    // INITIALIZERS

    public delegate bool CheckIfHasAdNow();

    /// <summary>
    /// Pairs a network's cache and show functions. The async builders receive this pair once the
    /// network has initialized.
    /// </summary>
    public struct InterstitialCacheAndShowFns : IEquatable<InterstitialCacheAndShowFns> {
      public readonly Action cache;
      public readonly ShowInterstitialSimpleFn show;

      public InterstitialCacheAndShowFns(Action cache, ShowInterstitialSimpleFn show) {
        this.cache = cache;
        this.show = show;
      }

      public override string ToString() => $"InterstitialCacheAndShowFns(cache: {cache}, show: {show})";

      public override int GetHashCode() {
        unchecked {
          // Combines the two delegate hashes with the multiplier 397, and a null delegate counts
          // as 0.
          return ((cache != null ? cache.GetHashCode() : 0) * 397) ^ (show != null ? show.GetHashCode() : 0);
        }
      }

      public bool Equals(InterstitialCacheAndShowFns other) =>
        cache.Equals(other.cache) && show.Equals(other.show);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is InterstitialCacheAndShowFns && Equals((InterstitialCacheAndShowFns) obj);
      }

      public static bool operator ==(InterstitialCacheAndShowFns left, InterstitialCacheAndShowFns right) =>
        left.Equals(right);
      public static bool operator !=(InterstitialCacheAndShowFns left, InterstitialCacheAndShowFns right) =>
        !left.Equals(right);
    }

    public struct RewardedCacheAndShowFns : IEquatable<RewardedCacheAndShowFns> {
      public readonly Action cache;
      public readonly ShowRewardedSimpleFn show;

      public RewardedCacheAndShowFns(Action cache, ShowRewardedSimpleFn show) {
        this.cache = cache;
        this.show = show;
      }

      public override string ToString() => $"RewardedCacheAndShowFns(cache: {cache}, show: {show})";

      public override int GetHashCode() {
        unchecked {
          return ((cache != null ? cache.GetHashCode() : 0) * 397) ^ (show != null ? show.GetHashCode() : 0);
        }
      }

      public bool Equals(RewardedCacheAndShowFns other) =>
        cache.Equals(other.cache) && show.Equals(other.show);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is RewardedCacheAndShowFns && Equals((RewardedCacheAndShowFns) obj);
      }

      public static bool operator ==(RewardedCacheAndShowFns left, RewardedCacheAndShowFns right) =>
        left.Equals(right);
      public static bool operator !=(RewardedCacheAndShowFns left, RewardedCacheAndShowFns right) =>
        !left.Equals(right);
    }

    public struct BannerCacheAndShowFns : IEquatable<BannerCacheAndShowFns> {
      public readonly Action cache;
      public readonly Action show;

      public BannerCacheAndShowFns(Action cache, Action show) {
        this.cache = cache;
        this.show = show;
      }

      public override string ToString() => $"BannerCacheAndShowFns(cache: {cache}, show: {show})";

      public override int GetHashCode() {
        unchecked {
          return ((cache != null ? cache.GetHashCode() : 0) * 397) ^ (show != null ? show.GetHashCode() : 0);
        }
      }

      public bool Equals(BannerCacheAndShowFns other) =>
        cache.Equals(other.cache) && show.Equals(other.show);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is BannerCacheAndShowFns && Equals((BannerCacheAndShowFns) obj);
      }

      public static bool operator ==(BannerCacheAndShowFns left, BannerCacheAndShowFns right) =>
        left.Equals(right);
      public static bool operator !=(BannerCacheAndShowFns left, BannerCacheAndShowFns right) =>
        !left.Equals(right);
    }

    /// <summary> Calls cache on init if it was successful. </summary>
    private static Action ensureCacheOnlyRunsOnceOnInitializingAdNet<A>(Future<A> future, Act<A> cache) {
      // askedToCache is captured per returned Action, so each wrapper registers at most one
      // completion callback.
      var askedToCache = false;
      // Once the future has completed, every call caches directly. Before that, only the first
      // call registers cache to run on completion, so repeated calls during initialization lead to
      // a single cache run.
      return () => {
        var valueOpt = future.value;
        if (valueOpt.isSome) {
          // valueOpt.isSome was checked just above, so the value is present here.
          cache(valueOpt.__unsafeGetValue);
        } else {
          if (!askedToCache) {
            future.onComplete(cache);
            askedToCache = true;
          }
        }
      };
    }

    /// <summary>
    /// While the future is unfinished, exists is false, so the check reports no ad. After
    /// completion, it defers to the network's own check.
    /// </summary>
    private static Option<CheckIfHasAdNow> createCheck(
      Option<Future<CheckIfHasAdNow>> checkIfHasAd
    ) => checkIfHasAd.map(ftr => new CheckIfHasAdNow(
      () => ftr.value.exists(checkIfHasAdNow => checkIfHasAdNow())
    ));

    /// <summary>
    /// Show and cache wait for fnsFtr, while hide is supplied directly. If checkIfHasAd is given
    /// and has not completed, bannerFns reports failCheck before this show body runs.
    /// </summary>
    public static BannerFns bannerFnsAsync(
      AdNetwork network, IObservable<CacheResult> cacheResult, Option<Future<CheckIfHasAdNow>> checkIfHasAd,
      Future<BannerCacheAndShowFns> fnsFtr, Action hide
    ) {
      return bannerFns(
        network,
        ensureCacheOnlyRunsOnceOnInitializingAdNet(fnsFtr, a => a.cache()),
        () => {
          // With the future unfinished, only an error is logged and the banner is not shown.
          fnsFtr.value.voidFold(
            () => Log.d.error($"{network}|Tried to show banner, but the network was not initialized."),
            ad => ad.show()
          );
        },
        hide,
        cacheResult,
        createCheck(checkIfHasAd)
      );
    }

    public static InterstitialFns interstitialFnsAsync(
      AdNetwork network, IObservable<CacheResult> cacheResult, Option<Future<CheckIfHasAdNow>> checkIfHasAd,
      Future<InterstitialCacheAndShowFns> fnsFtr
    ) {
      // Follows the same pattern as bannerFnsAsync; the report is passed through to the network's
      // show.
      return interstitialFns(
        network,
        ensureCacheOnlyRunsOnceOnInitializingAdNet(fnsFtr, a => a.cache()),
        report => {
          fnsFtr.value.voidFold(
            () => Log.d.error($"{network}|Tried to show interstitial, but the network was not initialized."),
            ad => ad.show(report)
          );
        },
        cacheResult,
        createCheck(checkIfHasAd)
      );
    }

    public static RewardedFns rewardedFnsAsync(
      AdNetwork network, IObservable<CacheResult> cacheResult, Option<Future<CheckIfHasAdNow>> checkIfHasAd,
      Future<RewardedCacheAndShowFns> fnsFtr
    ) {
      return rewardedFns(
        network,
        ensureCacheOnlyRunsOnceOnInitializingAdNet(fnsFtr, a => a.cache()),
        () => fnsFtr.value.fold(
          () => {
            Log.d.error($"{network}|Tried to show rewarded, but the network was not initialized.");
            // An already-completed false future, so callers of an uninitialized network see the ad
            // as not rewarded.
            return Future.successful(false);
          },
          ad => ad.show()
        ),
        cacheResult,
        createCheck(checkIfHasAd)
      );
    }

    /// <summary>
    /// Backed by byte. These are the outcomes a network reports for a cache attempt, and
    /// waterfallFns maps each one to an ad status.
    /// </summary>
    public enum CacheResult : byte {
      Ad, Fail, NoFill, Expired
    }

    private static AdWaterfallInit<A> waterfallFns<A>(
      AdNetwork network, Action cache,
      A show, IObservable<CacheResult> cacheResult,
      Option<CheckIfHasAdNow> checkIfHasAdNow
    ) {
      // A local stream that lets cache answer "got ad" without calling the network.
      var cacheResultLocal = new Subject<CacheResult>();

      return AdWaterfallInit.a<A>(
        network,
        () => {
          // If a check exists and currently passes, Ad is pushed synchronously and the network's
          // cache is skipped; otherwise the network is asked to load.
          if (checkIfHasAdNow.exists(check => check())) cacheResultLocal.push(CacheResult.Ad);
          else cache();
        },
        cacheResult.join(cacheResultLocal).map(result => {
          // Ad carries the show function into GotAd. Fail and NoFill map to shared failure
          // instances, and Expired maps to AdExpired.
          switch (result) {
            case CacheResult.Ad: return AdStatus<A>.GotAd.a(show);
            case CacheResult.Fail: return AdStatus<A>.Failure.generalInstance;
            case CacheResult.NoFill: return AdStatus<A>.Failure.noFillInstance;
            case CacheResult.Expired: return AdStatus<A>.AdExpired.instance;
            // Reached only for a byte value that names no CacheResult member, for example one
            // produced by a cast.
            default: return F.matchErr<IAdStatus<A>>("CacheResult", result.ToString());
          }
        })
      );
    }
  }
}
