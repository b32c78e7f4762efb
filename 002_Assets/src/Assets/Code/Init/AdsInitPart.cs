/*
 * Sets up the game's ad backends at startup. AdsInitPartArgs bundles the dependencies and compares
 * them by value. AdsInitPart reads the banner and offerwall screen settings from config, picks a
 * rewarded-ads wrapper for whichever backend the subsystem holds, and builds the offerwall future
 * from either a video promotion or the LORVAREL backend. After construction, init must be called
 * so the LORVAREL banner state is copied into bannerIsShowing. AdsInitPartFKRs also unlocks one
 * world model per day until local midnight when the config enables it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Android.Bindings.android.video;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.welvinor;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Immutable bundle of everything AdsInitPart needs, with value equality over all seven fields.
  /// </summary>
  public class AdsInitPartArgs : IEquatable<AdsInitPartArgs> {
    public readonly OfferwallButtonPositions offerwall;
    public readonly AdsSubsystem subsystem;
    public readonly LORVARELAnalytics analytics;
    public readonly GameConfigCommon gameConfig;
    public readonly IRxVal<bool> adsDisabled;
    public readonly Option<GreedyGamePromotion.Init> ggPromotion;
    public readonly IWelvinorAPI welvinorApi;

    public AdsInitPartArgs(
      OfferwallButtonPositions offerwall, AdsSubsystem subsystem,
      LORVARELAnalytics analytics, GameConfigCommon gameConfig, IRxVal<bool> adsDisabled,
      Option<GreedyGamePromotion.Init> ggPromotion, IWelvinorAPI welvinorApi
    ) {
      this.offerwall = offerwall;
      this.subsystem = subsystem;
      this.analytics = analytics;
      this.gameConfig = gameConfig;
      this.adsDisabled = adsDisabled;
      this.ggPromotion = ggPromotion;
      this.welvinorApi = welvinorApi;
    }

    public override string ToString() {
      return $"AdsInitPartArgs(offerwall: {offerwall}, subsystem: {subsystem}, analytics: {analytics}, gameConfig: {gameConfig}, adsDisabled: {adsDisabled}, ggPromotion: {ggPromotion}, welvinorApi: {welvinorApi})";
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        // Each field is mixed in by multiplying the running hash by 397 and XOR-ing the field's
        // hash, with null reference fields adding 0; unchecked lets the multiplication wrap on
        // overflow.
        hashCode = (hashCode * 397) ^ (offerwall != null ? offerwall.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (subsystem != null ? subsystem.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (analytics != null ? analytics.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ gameConfig.GetHashCode();
        hashCode = (hashCode * 397) ^ (adsDisabled != null ? adsDisabled.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ ggPromotion.GetHashCode();
        hashCode = (hashCode * 397) ^ (welvinorApi != null ? welvinorApi.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(AdsInitPartArgs other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Calls Equals on this instance's own fields, so it expects them to be non-null.
      return offerwall.Equals(other.offerwall) && subsystem.Equals(other.subsystem) && analytics.Equals(other.analytics) && gameConfig.Equals(other.gameConfig) && adsDisabled.Equals(other.adsDisabled) && ggPromotion.Equals(other.ggPromotion) && welvinorApi.Equals(other.welvinorApi);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The type test comes before the cast, so objects of another type give false instead of
      // throwing.
      return obj is AdsInitPartArgs && Equals((AdsInitPartArgs) obj);
    }

    public static bool operator ==(AdsInitPartArgs left, AdsInitPartArgs right) {
      // The static object.Equals returns true for two nulls and false for one null, and otherwise
      // calls the Equals override, so the operators never dereference null.
      return Equals(left, right);
    }

    public static bool operator !=(AdsInitPartArgs left, AdsInitPartArgs right) {
      return !Equals(left, right);
    }
  }

  public class AdsInitPart {
    private readonly AdsInitPartArgs args;

    /// <summary>
    /// Starts false and is written by the banner subscription made in init, or by the debug console
    /// toggle.
    /// </summary>
    private readonly IRxRef<bool> _bannerIsShowing = RxRef.a(false);
    public IRxVal<bool> bannerIsShowing => _bannerIsShowing;

    public readonly ImmutableHashSet<ScreensEnum> showBannerScreens;
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    public readonly bool alwaysRefreshBanner;
    public readonly RewardedAds rewardedAds;

    public OfferwallButtonPositions offerwall => args.offerwall;
    public readonly Future<TlpOfferwall> offerwallF;
    public IRxVal<bool> adsDisabled => args.adsDisabled;
    public AdsSubsystem ads => args.subsystem;

    private readonly IDisposableTracker tracker = new DisposableTracker();

    public AdsInitPart(AdsInitPartArgs args, IEnumerable<ScreensEnum> additionalShowBannerScreens) {
      this.args = args;
      alwaysRefreshBanner = args.gameConfig.general.alwaysRefreshBanner;
      // Union on the immutable set drops screens that are already in the config list.
      showBannerScreens = args.gameConfig.general.showBannerScreens.Union(additionalShowBannerScreens);
      showOfferwallScreens = args.gameConfig.general.showOfferwallScreens;

      // Exactly one backend is present, so exactly one wrapper is built. The Welvinor caps come
      // from config keys named after the placement, so a placement whose value is "shop" reads the
      // "shop_Cap" entry as an unsigned integer.
      rewardedAds = ads.oneOf.fold<RewardedAds>(
        lorvarel => new LORVARELRewarded(lorvarel.future),
        nsdk => new BeltarixRewarded(nsdk.map(a => a.mediation)),
        welvinorMediation => new WelvinorRewarded(welvinorMediation, new WelvinorRewardedLimits(placement => args.welvinorApi.configs.parseUInt($"{placement.value}_Cap").rightValue))
      );

      // If a promotion with video data is present, it takes the offerwall button instead of the
      // LORVAREL offerwall. Without either, the future never completes.
      offerwallF = args.ggPromotion
        .flatMap(init => init.videoDataOpt)
        .fold(
          /* Initial */ (() => ads.lorvarel.fold<Future<TlpOfferwall>>(
            Future.unfulfilled<TlpOfferwall>,
            lorvarelAds => {
              // The LORVAREL ads future is turned into a future of its strict offerwall value.
              var lorvarelValF = lorvarelAds.future
                .map(_ads => _ads.offerwall)
                .extract()
                .map(ow => ow.strict);
              lorvarelValF.onComplete(lorvarelOfferwall => {
                // Only the function values on the left side of fns set up the button, and none of
                // them gets a custom texture.
                foreach (var fn in lorvarelOfferwall.fns.leftValue) {
                  offerwall.button.init(fn, Option<Texture2D>.None, args.analytics);
                }
              });
              // The caller receives the same future that drives the button setup, so offerwallF
              // completes after the button has been initialized.
              return lorvarelValF;
            }
          )),
          /* Greedy Games promotion */ (promotion => {
            // Availability is a constant true reference, so this button is always shown as
            // available.
            var buttonIcon = new GameHandledOfferwallFns(
              AdNetwork.GreedyGamesPromotion,
              RxRef.a(true),
              // The onClick callback is important, because the button is only initialized
              // once during boot to save memory.
              () => {
                // Each click creates a fresh player. Before-watch tracker URLs are requested
                // before playback, and on-watched URLs are requested after the video finishes.
                VideoPlayer.create(
                  /* Before watch */ () => {
                    foreach (var tracker in promotion.trackersBeforeWatch) {
                      new WWW((string) tracker).forSideEffects();
                    }
                  },
                  /* On watched */ () => {
                    foreach (var tracker in promotion.trackersOnWatched) {
                      new WWW((string) tracker).forSideEffects();
                    }
                  }
                ).playFromStreamingAssets((string) promotion.filePath.basename, promotion.onClickUrl);
              }
            );
            // The button is set up right away with the promotion's texture, which is why the
            // returned future is already successful.
            offerwall.button.init(buttonIcon, promotion.offerwallButtonTexture.some(), args.analytics);
            return Future.successful(new TlpOfferwall(buttonIcon, new OfferwallMoreExpensiveThanBanner(true)));
          })
        );

      // The toggle is registered every time the console is shown, and flipping it writes straight
      // to the banner flag.
      DConsole.instance.onShow += console => {
        console.registrarFor(nameof(AdsInitPart))
          .registerToggle(nameof(bannerIsShowing), _bannerIsShowing);
      };
    }

    /// <summary>
    /// Only the LORVAREL backend updates the banner flag; with other backends it stays false unless
    /// the console changes it. The subscription belongs to this object's tracker.
    /// </summary>
    public virtual void init() {
      if (ads.lorvarel.valueOut(out var lorvarel)) {
        lorvarel.future.onComplete(_ads => {
          _ads.bannerShowing.subscribe(tracker, opt => { _bannerIsShowing.value = opt.isSome; });
        });
      }
    }

    /// <summary>
    /// Delegates to the loaded LORVARELAds through its RewardedAds implementation.
    /// </summary>
    class LORVARELRewarded : RewardedAds {
      readonly Future<LORVARELAds> future;

      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) {
        // Until the LORVAREL future completes, this reports Available rather than unavailable. Once
        // loaded, the backend's own answer is used.
        return future.toRxVal().flatMap(opt => opt.fold(
          RxVal.cached(AdAvailability.Available),
          ads => ((RewardedAds) ads).rewardedAdAvailable(placement)
        ));
      }

      public LORVARELRewarded(Future<LORVARELAds> future) { this.future = future; }

      /// <summary>
      /// Before the future completes, future.value is None, so no ad is shown and None is returned.
      /// </summary>
      public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) {
        return future.value.flatMap(a => ((RewardedAds) a).showRewarded(analyticsScreenName, placement));
      }
    }

    class BeltarixRewarded : RewardedAds {
      readonly Future<IBeltarixMediation> future;

      /// <summary>
      /// The mediation's video availability is converted into AdAvailability once the future has
      /// completed.
      /// </summary>
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) {
        // Like the LORVAREL wrapper, this reports Available until the mediation future completes.
        return future.toRxVal().flatMap(opt => opt.fold(
          RxVal.cached(AdAvailability.Available),
          a => a.videoAvailable.map(AdAvailabilityExt.toAvailability)
        ));
      }

      public BeltarixRewarded(Future<IBeltarixMediation> future) { this.future = future; }

      /// <summary>
      /// Gives None if the mediation is not loaded yet or showVideo returns None. Otherwise the
      /// reward future holds true only when the close reason is Finished.
      /// </summary>
      public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) {
        return future.value
          .flatMap(nsdk => nsdk.showVideo(placement.value))
          .map(adResultF => new RewardedAdResult(
            AdNetwork.Beltarix,
            adResultF.map(adResult => adResult.reason == BeltarixApi.AdCloseReason.Finished)
          ));
      }
    }
  }

  /// <summary>
  /// Adds no extra banner screens and can run the daily unlock on init.
  /// </summary>
  public class AdsInitPartFKRs : AdsInitPart {
    readonly ImmutableArray<WorldModel> wModels;
    readonly FKRsGameConfig gameConfig;

    public AdsInitPartFKRs(AdsInitPartArgs args, ImmutableArray<WorldModel> wModels, FKRsGameConfig gameConfig)
      : base(args, ImmutableHashSet<ScreensEnum>.Empty) {
      this.wModels = wModels;
      this.gameConfig = gameConfig;
    }

    public override void init() {
      base.init();
      // The unlock runs once per init call, after the base banner setup.
      if (gameConfig.generalKids.dayUnlocks) { doDayUnlocks(wModels); }
    }

    static void doDayUnlocks(ImmutableArray<WorldModel> wModels) {
      var now = DateTime.Now;
      // Models rotate by local day of the year; with 5 models, day 33 selects index 3. wModels
      // must be non-empty, or the modulo throws.
      var todaysIndex = now.DayOfYear % wModels.Length;

      var todaysWModel = wModels[todaysIndex];
      // Counts the seconds left until the next local midnight; at 10:30:00 this gives 60 + 29*60 +
      // 13*3600 = 48600, which is 13.5 hours.
      var remainingSeconds = 60 - now.Second;
      remainingSeconds += (59 - now.Minute) * 60;
      remainingSeconds += (23 - now.Hour) * 60 * 60;
      todaysWModel.unlockTimed(remainingSeconds);
    }
  }
}
