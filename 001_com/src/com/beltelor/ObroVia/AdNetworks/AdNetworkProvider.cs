/*
 * Builds one ad provider per ad network from a factory that is registered for that network. Each
 * Factory<Data> first checks the platform, user consent and the config and developer switches for
 * each ad format. It then wraps the network's initializer and each format's setup function in lazy
 * values, and it runs the initializer at once only when init is forced. The provider's signals
 * come from the initializer result and keep default values until that result is ready.
 * AdNetworkProvider itself only holds the network, the optional lazy format functions and the
 * signals. An exception during creation is logged, reported to analytics as a failed init and
 * turned into none.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.lorvarel_adnet.views;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  using static AdNetwork_;
  using static F;
  public sealed class AdNetworkProvider : IAdNetworkProvider {
    /// <summary>
    /// Networks a developer has forced on, stored as a player pref. Listing a network here forces
    /// its init and also turns on every format its factory supports. Banners then use the bottom
    /// position unless the config names a type.
    /// </summary>
    public static readonly PrefVal<ImmutableHashSet<AdNetwork>> devForceInitAdNetworks =
      PrefVal.player.hashSet(
        "AdNetworkProvider_devForceInitAdNetworks_v2", AdNetwork_.serializedRW
      );

    public static readonly ImmutableList<IFactory> factories = Scope.locally(
      uninitialized: null,
      body: () =>
      ImmutableList.CreateBuilder<IFactory>().ToImmutable()
    );

    /// <summary>
    /// Deletes the stored entry under the key without the _v2 suffix, so only the key read by
    /// devForceInitAdNetworks stays in use.
    /// </summary>
    static AdNetworkProvider() {
      PlayerPrefs.DeleteKey("AdNetworkProvider_devForceInitAdNetworks");
    }

    /// <summary>
    /// Argument handed to each factory's initializer. cfg is a shortcut to deps.cfg.
    /// </summary>
    public struct FactoryInitData {
      public readonly FactoryInitDependencies deps;
      public LORVARELConfig cfg => deps.cfg;
      public FactoryInitData(
        FactoryInitDependencies deps
      ) {
        this.deps = deps;
      }
    }

    /// <summary>
    /// Services shared by every factory's create call. The banner and interstitial views are lazy,
    /// so a view is built only when some network asks for it.
    /// </summary>
    public readonly struct FactoryInitDependencies : IEquatable<FactoryInitDependencies> {
      public readonly LORVARELConfig cfg;
      public readonly LORVARELAnalytics analytics;
      public readonly AdTargetingData targetingData;
      public readonly IDisposableTracker adsTracker;
      public readonly LazyVal<LORVARELAdNetBannerAdView> bannerAdView;
      public readonly LazyVal<LORVARELAdNetInterstitialAdView> interstitialAdView;

      public FactoryInitDependencies(
        LORVARELConfig cfg, LORVARELAnalytics analytics, AdTargetingData targetingData, 
        IDisposableTracker adsTracker,
        LazyVal<LORVARELAdNetBannerAdView> bannerAdView, 
        LazyVal<LORVARELAdNetInterstitialAdView> interstitialAdView
      ) {
        this.cfg = cfg;
        this.analytics = analytics;
        this.targetingData = targetingData;
        this.adsTracker = adsTracker;
        this.bannerAdView = bannerAdView;
        this.interstitialAdView = interstitialAdView;
      }

      #region Equality & other boilerplate
      
      public override string ToString() {
        return $"FactoryInitDependencies(cfg: {cfg}, analytics: {analytics}, targetingData: {targetingData}, adsTracker: {adsTracker}, bannerAdView: {bannerAdView}, interstitialAdView: {interstitialAdView})";
      }
      
      /// <summary>
      /// Combines the fields in declaration order with the usual multiply-by-397 and XOR step. A
      /// null reference field adds 0, and unchecked lets the product wrap on overflow instead of
      /// throwing.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = (int) 0;
          hashCode = (hashCode * 397) ^ (cfg != null ? cfg.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (analytics != null ? analytics.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ targetingData.GetHashCode();
          hashCode = (hashCode * 397) ^ (adsTracker != null ? adsTracker.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (bannerAdView != null ? bannerAdView.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (interstitialAdView != null ? interstitialAdView.GetHashCode() : 0);
          return hashCode;
        }
      }

      /// <summary>
      /// Compares the fields in the same order as the hash and stops at the first field that
      /// differs.
      /// </summary>
      public bool Equals(FactoryInitDependencies other) => 
        cfg.Equals(other.cfg) &&
        analytics.Equals(other.analytics) &&
        targetingData.Equals(other.targetingData) &&
        adsTracker.Equals(other.adsTracker) &&
        bannerAdView.Equals(other.bannerAdView) &&
        interstitialAdView.Equals(other.interstitialAdView);

      /// <summary>
      /// A null or non-matching object gives false; a boxed FactoryInitDependencies is unboxed and
      /// compared field by field.
      /// </summary>
      public override bool Equals(object obj) =>
        ReferenceEquals(null, obj) ? false :
        obj is FactoryInitDependencies && Equals((FactoryInitDependencies) obj);

      public static bool operator ==(FactoryInitDependencies left, FactoryInitDependencies right) => 
        left.Equals(right);

      public static bool operator !=(FactoryInitDependencies left, FactoryInitDependencies right) => 
        !left.Equals(right);

      #endregion
    }

    /// <summary>
    /// Data is the network-specific object that the initializer produces and that every setup
    /// function receives.
    /// </summary>
    public class Factory<Data> : IFactory {
      /// <summary>
      /// Builds the banner functions for a given Data and banner position type.
      /// </summary>
      public delegate BannerFns CreateBannerFns(Data data, BannerCfg.Type type);

      public readonly IEnumerable<RuntimePlatform> supportedPlatforms;
      /// <summary>
      /// Starts the network SDK and returns its Data and signals; it is called once, either eagerly
      /// or through a lazy value.
      /// </summary>
      public readonly Fn<FactoryInitData, InitializerResult> initializer;
      /// <summary>
      /// Each setup is None when the network has no support for that format; supports() and
      /// create() both read these options.
      /// </summary>
      public readonly Option<CreateBannerFns> setupBanners;
      public readonly Option<Fn<Data, InterstitialFns>> setupInterstitials;
      public readonly Option<Fn<Data, RewardedFns>> setupRewarded;

      public readonly Option<Fn<Data, waterfall_controller.AdFetchReport, TlpOfferwall>> setupOfferwall;

      /// <summary>
      /// When true, create returns none if the targeting data shows that data collection is
      /// restricted.
      /// </summary>
      public readonly bool needsUserConsent;
      
      public AdNetwork adNetwork { get; }
      
      /// <summary>
      /// Reports whether a setup function exists for the format; any AdType outside the four cases
      /// throws.
      /// </summary>
      public bool supports(AdType type) {
        switch (type) {
          case AdType.Banner:       return setupBanners.isSome;
          case AdType.Interstitial: return setupInterstitials.isSome;
          case AdType.Rewarded:     return setupRewarded.isSome;
          case AdType.Offerwall:    return setupOfferwall.isSome;
          default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
      }

      /// <summary>
      /// Setup arguments left as null become None through opt, which marks that format as
      /// unsupported.
      /// </summary>
      public Factory(
        AdNetwork adNetwork, 
        IEnumerable<RuntimePlatform> supportedPlatforms,
        Fn<FactoryInitData, InitializerResult> initializer, 
        CreateBannerFns setupBanners = null, 
        Fn<Data, InterstitialFns> setupInterstitials = null, 
        Fn<Data, RewardedFns> setupRewarded = null,
        Fn<Data, waterfall_controller.AdFetchReport, TlpOfferwall> setupOfferwall = null,
        bool needsUserConsent = false
      ) {
        this.adNetwork = adNetwork;
        this.supportedPlatforms = supportedPlatforms;
        this.initializer = initializer;
        this.setupBanners = opt(setupBanners);
        this.setupInterstitials = opt(setupInterstitials);
        this.setupRewarded = opt(setupRewarded);
        this.setupOfferwall = opt(setupOfferwall);
        this.needsUserConsent = needsUserConsent;
      }
      
      /// <summary>
      /// Runs its checks in order: platform, consent, which formats are enabled, and then
      /// construction inside try/catch. Any failed check returns none without calling the
      /// initializer.
      /// </summary>
      public Option<IAdNetworkProvider> create(
        FactoryInitDependencies deps, ITiming timing
      ) {
        if (!supportedPlatforms.Contains(Application.platform)) {
          if (Log.d.isInfo())
            Log.d.info(
              $"Ad network provider {adNetwork} is not supported " +
              $"on platform {Application.platform}."
            );
          return none<IAdNetworkProvider>();
        }

        // restricted() on the user's data-collection setting blocks only factories created with
        // needsUserConsent.
        if (needsUserConsent && deps.targetingData.dataCollection.restricted()) {
          if (Log.d.isInfo())
            Log.d.info($"Ad network provider {adNetwork} is disabled because user did not give consent.");
          return none<IAdNetworkProvider>();
        }

        Option<BannerCfg.Type> bannerType;
        bool forceInit, interstitialsEnabled, rewardedEnabled, offerwallEnabled;

        using (timing.frameScope("checking shouldSetup")) {
          var cfg = deps.cfg;


          // forceInitCfg only forces the initializer to run, while forceInitDev also enables every
          // supported format below.
          var forceInitCfg = cfg.forceInitAdNetworks.networks.Contains(adNetwork);
          var forceInitDev = devForceInitAdNetworks.value.Contains(adNetwork);
          forceInit = forceInitCfg || forceInitDev;

          // The config's banner type wins through Option ||. For example, with no config type,
          // forceInitDev true and setupBanners present, the result is Bottom.
          bannerType = 
            cfg.adNetBannerType(adNetwork) ||
            setupBanners.filter(_ => forceInitDev).map(_ => BannerCfg.Type.Bottom);

          // The config can turn on a format that this factory cannot set up; in that case the code
          // warns and turns the format off.
          if (bannerType.isSome && setupBanners.isNone) {
            warnThatSubsystemIsNotSupported("banners", deps.cfg.clientAndConfigSubversionsMatch);
            bannerType = none<BannerCfg.Type>(); 
          }
          
          // && binds tighter than ||, so this means (supported and dev-forced) or enabled by the
          // config.
          interstitialsEnabled = setupInterstitials.isSome && forceInitDev ||
                                 cfg.adNetInterstitialsEnabled(adNetwork);

          if (interstitialsEnabled) {
            if (setupInterstitials.isNone) {
              warnThatSubsystemIsNotSupported("interstitials", deps.cfg.clientAndConfigSubversionsMatch);
              interstitialsEnabled = false;
            }
          }

          rewardedEnabled = setupRewarded.isSome && forceInitDev ||
                            cfg.adNetIncentivizedEnabled(adNetwork);
          if (rewardedEnabled) {
            if (setupRewarded.isNone) {
              warnThatSubsystemIsNotSupported("rewarded", deps.cfg.clientAndConfigSubversionsMatch);
              rewardedEnabled = false;
            }
          }

          offerwallEnabled = setupOfferwall.isSome && forceInitDev ||
                             cfg.adNetOfferwallEnabled(adNetwork);
          if (offerwallEnabled) {
            if (setupOfferwall.isNone) {
              warnThatSubsystemIsNotSupported("offerwall", deps.cfg.clientAndConfigSubversionsMatch);
              offerwallEnabled = false;
            }
          }


          // No provider is created unless init is forced or at least one format survives. Forced
          // init alone still creates a provider, even one that has no formats.
          if (!(
            (forceInit || bannerType.isSome) ||
            interstitialsEnabled ||
            rewardedEnabled ||
            offerwallEnabled
          )) {
            if (Log.d.isDebug())
              Log.d.debug(
                $"{adNetwork} not setting up: " +
                $"{nameof(forceInitCfg)}={forceInitCfg} " +
                $"{nameof(forceInitDev)}={forceInitDev} " +
                $"{nameof(bannerType)}={bannerType} " +
                $"{nameof(interstitialsEnabled)}={interstitialsEnabled} " +
                $"{nameof(rewardedEnabled)}={rewardedEnabled} " +
                $"{nameof(offerwallEnabled)}={offerwallEnabled}"
              );
            return none<IAdNetworkProvider>();
          }
        }

        using (timing.frameScope("trycatch")) {
          try {
            LazyVal<InitializerResult> resultLazy;
            LazyVal<Data> lazyData;
            Option<LazyVal<BannerFns>> bannerFnsLazy;
            Option<LazyVal<InterstitialFns>> interstitialFnsLazy;
            Option<LazyVal<RewardedFns>> rewardedFnsLazy;
            Option<LazyVal<TlpOfferwall>> offerwallFnsLazy;

            IAdNetworkProvider provider;

            // A forced initializer runs here, inside try, so its exception is caught below. Its
            // result is lifted into lazy values that are already complete.
            if (forceInit) {
              using (timing.frameScope("forceInit")) {
                var result = initializer(new FactoryInitData(deps));
                resultLazy = result.lazyLift();
                lazyData = result.data.lazyLift();
              }
            } else {
              // The initializer is deferred, and every format value below maps over this one
              // lazyInit rather than calling the initializer itself.
              using (timing.frameScope("creating lazy")) {
                var lazyInit =
                  // ReSharper disable once ConvertClosureToMethodGroup - no.
                  F.lazy(() => initializer(
                    new FactoryInitData(deps)
                  ));
                resultLazy = lazyInit;
                lazyData = lazyInit.lazyMap(a => a.data);
              }
            }

            // A banner value exists only when a banner type was chosen and setupBanners is
            // present; the chosen type is passed to setup.
            using (timing.frameScope("bannerFns"))
              bannerFnsLazy =
                bannerType
                .flatMap(type => setupBanners.map(setup =>
                  lazyData.lazyMap(data => setup(data, type))
                ));
            using (timing.frameScope("interstitialFns"))
              interstitialFnsLazy =
                interstitialsEnabled
                  ? setupInterstitials.map(f => lazyData.lazyMap(f))
                  : none<LazyVal<InterstitialFns>>();
            using (timing.frameScope("rewardedFns"))
              rewardedFnsLazy =
                rewardedEnabled
                  ? setupRewarded.map(f => lazyData.lazyMap(f))
                  : none<LazyVal<RewardedFns>>();
            // A new offerwall fetch report, tied to the analytics instance and AdType.Offerwall,
            // is created when the lazy offerwall value is computed.
            using (timing.frameScope("offerwallFns"))
              offerwallFnsLazy =
                offerwallEnabled
                  ? setupOfferwall.map(f => lazyData.lazyMap(data =>
                      f(data, waterfall_controller.AdFetchReport_.create(deps.analytics, AdType.Offerwall))
                    ))
                  : none<LazyVal<TlpOfferwall>>();
            
            using (timing.frameScope("signals & provider")) {
              // Signals are derived from the same lazy result as the formats, so they follow this
              // network's initializer.
              var signals = extractSignals(resultLazy);
              provider = new AdNetworkProvider(
                network: adNetwork,
                bannerFns: bannerFnsLazy,
                interstitialFns: interstitialFnsLazy,
                rewardedFns: rewardedFnsLazy,
                offerwall: offerwallFnsLazy,
                signals: signals
              );
            }
            
            // Adds a handler that runs each time the console is shown. Its "init" entry reads
            // lazyData.strict, which can start the deferred initializer from the console.
            using (timing.frameScope("dconsole"))
              DConsole.instance.onShow += dc => {
                var registrar = dc.registrarFor("AdNet Factory");
                registrar.register($"{adNetwork} initialized?", () => lazyData.isCompleted);
                registrar.register($"{adNetwork} init", () => lazyData.strict);
              };

            // Debug logs the full provider, while info logs only the network name.
            if (Log.d.isDebug())
              Log.d.debug($"Ad network setup complete: {provider}");
            else if (Log.d.isInfo()) 
              Log.d.info($"Ad network setup complete: {provider.network.str()}");

            // Reported only after the provider is built without an exception.
            using (timing.frameScope("analytics"))
              deps.analytics.report(new AE_TLPAds_AdNetworkInit(adNetwork, true));
            return provider.some();
          }
          catch (Exception e) {
            // Catches only what is thrown inside this block, such as a forced initializer or a
            // setup mapping; a deferred initializer runs later, outside this handler.
            Log.d.error($"Error while creating {adNetwork}, skipping", e);
            deps.analytics.report(new AE_TLPAds_AdNetworkInit(adNetwork, false));
            return none<IAdNetworkProvider>();
          }
        }
      }

      /// <summary>
      /// What the initializer returns: the network Data fed to the setup functions, and the
      /// network's own signals.
      /// </summary>
      public struct InitializerResult {
        public readonly Data data;
        public readonly AdNetworkSignals signals;

        public InitializerResult(Data data, AdNetworkSignals signals) {
          this.data = data;
          this.signals = signals;
        }

        public override string ToString() => $"{nameof(InitializerResult)}[{nameof(data)}: {data}, {signals}]";
      }

      /// <summary>
      /// Turns the lazy result into a future of its signals and then into a reactive Option value.
      /// fgb holds a cached default while that Option is None, then switches to the network's own
      /// reactive value. For example, pauseApplication reads false until init finishes and then
      /// follows the network.
      /// </summary>
      static AdNetworkSignals extractSignals(LazyVal<InitializerResult> lazyInit) {
        var initF = lazyInit.asFuture().map(_ => _.signals).toRxVal();
        IRxVal<A> fgb<A>(A defaultVal, Fn<AdNetworkSignals, IRxVal<A>> f) =>
          initF.flatMap(_ => _.fold(defaultVal.cached(), f));
        return new AdNetworkSignals(
          disableUiInput: fgb(AdNetworkSignals.DisableUIInput.Nothing, _ => _.disableUiInput),
          disableGameSound: fgb(false, it => it.disableGameSound),
          pauseApplication: fgb(false, _ => _.pauseApplication),
          adRenderedByUnity: fgb(false, _ => _.adRenderedByUnity)
        );
      }
      
      /// <summary>
      /// Uses ERROR when the client and config subversions match, because the config then expects
      /// support; otherwise it uses INFO. Nothing is formatted unless that level would be logged.
      /// </summary>
      void warnThatSubsystemIsNotSupported(
        string subsystemName, bool subVersionIsLatest
      ) {
        var level = subVersionIsLatest ? Log.Level.ERROR : Log.Level.INFO;
        if (Log.d.willLog(level)) {
          Log.d.log(level,
            $"[{adNetwork}] {subsystemName} system is enabled " +
            $"({nameof(subVersionIsLatest)}={subVersionIsLatest}), " +
            "however the ad network does not support them!"
          );
        }
      }
    }

    /// <summary>
    /// Non-generic view of Factory&lt;Data&gt;, so factories with different Data types can be held
    /// in one list.
    /// </summary>
    public interface IFactory {
      AdNetwork adNetwork { get; }
      Option<IAdNetworkProvider> create(FactoryInitDependencies deps, ITiming timing);
      bool supports(AdType type);
    }

    public AdNetwork network { get; }
    /// <summary>
    /// None means the format is disabled or unsupported for this network; Some holds a value that
    /// may not have been computed yet.
    /// </summary>
    public Option<LazyVal<BannerFns>> bannerFns { get; }
    public Option<LazyVal<InterstitialFns>> interstitialFns { get; }
    public Option<LazyVal<RewardedFns>> rewardedFns { get; }
    public Option<LazyVal<TlpOfferwall>> offerwall { get; }
    public AdNetworkSignals signals { get; }

    /// <summary>
    /// Only stores the values it receives; all checks and initializer work happen in
    /// Factory.create.
    /// </summary>
    public AdNetworkProvider(
      AdNetwork network, 
      Option<LazyVal<BannerFns>> bannerFns, 
      Option<LazyVal<InterstitialFns>> interstitialFns, 
      Option<LazyVal<RewardedFns>> rewardedFns,
      Option<LazyVal<TlpOfferwall>> offerwall,
      AdNetworkSignals signals
    ) {
      this.network = network;
      this.bannerFns = bannerFns;
      this.interstitialFns = interstitialFns;
      this.rewardedFns = rewardedFns;
      this.offerwall = offerwall;
      this.signals = signals;
    }

    /// <summary>
    /// Multi-line dump used by the debug-level setup log.
    /// </summary>
    public override string ToString() =>
      $"{nameof(AdNetworkProvider)}[\n" + 
      $"  {nameof(network)}: {network}, \n" +
      $"  {nameof(bannerFns)}: {bannerFns}, \n" +
      $"  {nameof(interstitialFns)}: {interstitialFns}, \n" +
      $"  {nameof(rewardedFns)}: {rewardedFns}, \n" +
      $"  {nameof(offerwall)}: {offerwall}, \n" +
      $"  {nameof(signals)}: {signals}\n" +
      "]";
  }
}
