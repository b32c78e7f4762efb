using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.welvinor {
  /// <summary>The Welvinor partner plugins: ad mediation, remote configs and more games.</summary>
  public interface IWelvinorAPI {
    IWelvinorMediation mediation(IRxVal<OperationMode> operationMode, LORVARELAnalytics analytics);
    IWelvinorConfigs configs { get; }
    void showMoreGamesPopup(WelvinorMoreGamesManager moreGamesManager);
  }

  public interface IWelvinorMediation {
    IRxVal<bool> rewardedAdAvailable { get; }
    RewardedAdResult showRewarded(RewardedPlacement placement);
    void showInterstitial(InterstitialPlacement placement);
  }

  /// <summary>Values of the plugin's remote config, read by variable name.</summary>
  public interface IWelvinorConfigs {
    void fetch();
    Either<string, int> parseInt(string variableName);
    Either<string, uint> parseUInt(string variableName);
    Either<string, float> parseFloat(string variableName);
  }
}
