/*
 * Connects the game to the third-party ad-mediation and game-balancing plugins. Construction posts
 * core plugin initialization to the main thread. Mediation and configs are created lazily on first
 * access and then reused. Mediation derives rewarded-ad availability from plugin events combined
 * with the operation mode. It wraps each rewarded show in a result that resolves to false if the
 * plugin does not answer within five seconds. Config reads take raw plugin variables and return
 * errors tagged with the key.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using Newtonsoft.Json.Linq;
using ZalreLia;
using ZalreLia.AdMediation;
using ZalreLia.GameBalancing;
using AdType = ZalreLia.AdMediation.AdType;
using com.beltelor.ObroVia.Analytics;

namespace com.beltelor.ObroVia.welvinor {
  public class RealWelvinorAPI : IWelvinorAPI {
    IWelvinorMediation _mediation;
    IWelvinorConfigs _configs;

    public RealWelvinorAPI() {
      // Initialization runs later on the main thread, and its exceptions are logged rather than
      // rethrown.
      ASync.OnMainThread(
        () => {
          try {
            ZalreLiaManager.Initialize();
          }
          catch (Exception e) {
            Log.d.error(e);
          }
        }
      );
    }

    public IWelvinorMediation mediation(
      IRxVal<OperationMode> operationMode, LORVARELAnalytics analytics
    ) {
      // After the first call, later calls return the same instance and ignore their arguments.
      return _mediation = _mediation 
        ?? new WelvinorMediation(operationMode, analytics);
    }

    public IWelvinorConfigs configs => _configs = _configs 
      ?? new WelvinorConfigs();

    public void showMoreGamesPopup(WelvinorMoreGamesManager moreGamesManager) {
      moreGamesManager.showMoreGames();
    }

    class WelvinorMediation : IWelvinorMediation {
      readonly IRxVal<OperationMode> operationMode;
      readonly LORVARELAnalytics analytics;

      public IRxVal<bool> rewardedAdAvailable { get; }

      public WelvinorMediation(
        IRxVal<OperationMode> operationMode, 
        LORVARELAnalytics analytics
      ) {
        this.operationMode = operationMode;
        this.analytics = analytics;

        // Starts false and changes only when the plugin raises an availability event for rewarded
        // ads.
        var hasAd = RxRef.a(false);
        // True only when the current mode allows rewarded ads and the plugin reports one ready;
        // for example, a ready ad while the mode disallows rewarded yields false.
        rewardedAdAvailable = operationMode.zip(
          hasAd,
          (mode, has) => mode.showRewarded() && has
        );

        ASync.OnMainThread(
          () => {
            try {
              RGAdMediationManager.Initialize();
              // The handler is attached only if mediation initialization did not throw; otherwise
              // hasAd stays false.
              AdMediationManager.OnAdAvailabilityChange +=
                (type, b) => {
                  if (type == AdType.Rewarded) {
                    hasAd.value = b;
                  }
                };
            }
            catch (Exception e) {
              Log.d.error(e);
            }
          }
        );
      }

      public RewardedAdResult showRewarded(RewardedPlacement placement) {
        if(Log.d.isDebug()) Log.d.debug($"{nameof(WelvinorMediation)} showRewarded with {nameof(RewardedPlacement)} {placement}");
        // p is completed from the plugin's show callback, and timer is the future it resolves.
        var timer = Future.async<bool>(out var p);
        // If the callback has not arrived within 5 seconds, counted in real time but paused while
        // an ad is showing, the timeout yields an empty value, which map turns into false.
        var timedPromise = timer.timeout(
          5f.seconds(), TimeContext.realTimeButPauseWhenAdIsShowing
        ).map(e => e.getOrElse(false));
        var result = new RewardedAdResult(AdNetwork.WelvinorMediation, timedPromise);

        AdMediationManager.ShowVideoAd(
          placement.value, info => {
            if(Log.d.isDebug()) Log.d.debug($"{nameof(WelvinorMediation)} rewardedResult {info}");
             // A failed request counts as not watched. The watch-ad event is reported whatever the
             // outcome.
             p.complete(!info.IsRequestFailed); 
             analytics.report(
               new AE_Ralletec_WatchAd(
                 AE_Ralletec_WatchAd.Type.Rewarded, placement.value
               )
             ); 
          }
        );

        return result;
      }

      public void showInterstitial(InterstitialPlacement placement) {
        // The operation mode is checked first, then the plugin's configured conditions. Either
        // failing returns before the ad is shown or reported.
        if (!operationMode.value.showInterstitial()) {
          if (Log.d.isDebug()) Log.d.debug(
            $"Interstitial not shown, because " +
            $"{nameof(OperationMode)} are in {operationMode.value}"
          );
          return;
        }

        if ( ! AdMediationManager.CheckAdMonetizationConditions(
          AdType.Interstitial
        )) {
          if (Log.d.isDebug()) Log.d.debug(
            "Interstitial not shown, " +
            "because conditions provided in config are not met"
          );
          return;
        }

        if (Log.d.isDebug()) Log.d.debug(
          $"{nameof(WelvinorMediation)} showInterstitial " +
          $"with {nameof(InterstitialPlacement)} {placement}"
        );
        AdMediationManager.ShowInterstitialAd(placement.value);
        analytics.report(new AE_Ralletec_WatchAd(
          AE_Ralletec_WatchAd.Type.Interstitial, placement.value
        ));
      }
    }

    class WelvinorConfigs : IWelvinorConfigs {
      public void fetch() {
        ASync.OnMainThread(
          () => {
            try {
              // Passes the device's system language name as the first argument. The completion
              // callback only logs.
              GameBalancingPlugin.Initialize(
                UnityEngine.Application.systemLanguage.ToString(),
                false,
                () => {
                  if(Log.d.isDebug()) Log.d.debug($"{nameof(WelvinorConfigs)} fetched");
                },
                false
              );
            }
            catch (Exception e) {
              Log.d.error(e);
            }
          }
        );
      }

      /// <summary>
      /// Reads the raw plugin value for the key and prefixes any parse error with the key, for
      /// example "WelvinorConfigs | key=ad_cap, &lt;error&gt;".
      /// </summary>
      static Either<string, A> parse<A>(
        string key, Fn<string, Either<string, A>> parser
      ) => parser(PluginsManager.GetVariableValue(key))
          .mapLeft(error => $"{nameof(WelvinorConfigs)} | key={key}, {error}");

      /// <summary>
      /// Each typed reader hands parse the matching string parser, so any failure message carries
      /// the variable name.
      /// </summary>
      public Either<string, int> parseInt(string variableName) 
        => parse(variableName, StringExts.parseInt);

      public Either<string, double> parseDouble(string variableName) 
        => parse(variableName, StringExts.parseDouble);

      public Either<string, uint> parseUInt(string variableName) 
        => parse(variableName, StringExts.parseUInt);

      public Either<string, float> parseFloat(string variableName) 
        => parse(variableName, StringExts.parseFloat);

      public Either<string, bool> parseBool(string variableName)
        => parse(variableName, StringExts.parseBool);
    }
  }
}
