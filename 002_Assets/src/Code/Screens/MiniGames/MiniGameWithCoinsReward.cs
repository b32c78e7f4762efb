/*
 * Extends the mini-game base with an optional coin reward shown through the coins view. When coin
 * parameters are given, each push to _miniGameCompleted credits the coins to the saved balance,
 * writes currency to disk and reports a coins event. After a subclass-defined delay, it then
 * animates the displayed balance up to the saved one. The coins view flag stays true from the
 * reward until the animation completes, and handleBack returns that flag.
 */
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Code.Screens.MiniGames {
  public abstract class MiniGameWithCoinsReward : MiniGame, IScreenWithCoinsView {
    
    /// <summary>
    /// Pairs the coin module to credit with the amount paid per win, and equality compares both
    /// fields.
    /// </summary>
    public struct MiniGameCoinsParams : System.IEquatable<MiniGameCoinsParams> {
      public readonly VirtualCoinsModule.Init gameCoins;

      public readonly int coinsForWinning;

      public MiniGameCoinsParams(VirtualCoinsModule.Init gameCoins, int coinsForWinning) {
        this.gameCoins = gameCoins;
        this.coinsForWinning = coinsForWinning;
      }

      public override string ToString() => $"MiniGameCoinsParams(gameCoins: {gameCoins}, coinsForWinning: {coinsForWinning})";

      public override int GetHashCode() {
        unchecked {
          return (((0 * 397) ^ (gameCoins == null ? 0 : gameCoins.GetHashCode())) * 397) ^ coinsForWinning;
        }
      }

      public bool Equals(MiniGameCoinsParams other) {
        return gameCoins.Equals(other.gameCoins) && coinsForWinning == other.coinsForWinning;
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is MiniGameCoinsParams && Equals((MiniGameCoinsParams)obj);
      }

      public static bool operator ==(MiniGameCoinsParams left, MiniGameCoinsParams right) => left.Equals(right);

      public static bool operator !=(MiniGameCoinsParams left, MiniGameCoinsParams right) => !left.Equals(right);
    }

    #region IScreenWithCoinsView implementation

    public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);

    private IObservable<Unit> miniGameCompleted => _miniGameCompleted;
    protected readonly Subject<Unit> _miniGameCompleted = new Subject<Unit>();
    
    private readonly RxRef<bool> _coinsViewEnabled = new RxRef<bool>(false);
    public IRxVal<bool> coinsViewEnabled => _coinsViewEnabled;

      public IRxVal<bool> expViewEnabled => RxVal.cached(false);
      public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);
    #endregion

    protected MiniGameWithCoinsReward (
      ScreensEnum screenType, LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
    ) : base(screenType, analytics) {
      // The Option is iterated as zero or one element, so without parameters no reward
      // subscription exists and completion only pushes to the subject.
      foreach (var params_ in maybeCoinsParams) 
        miniGameCompleted.subscribe(tracker, _ => {
          _coinsViewEnabled.value = true;

          var gameCoins = params_.gameCoins.model;
          gameCoins.savedValue += params_.coinsForWinning;
          CurrencyModel.saveOnDisk();
          analytics.report(new AE_Coins(true, params_.coinsForWinning, AE_Coins.Action.MiniGameReward));
          // The animated amount is savedValue minus viewValue. With 100 coins shown and a 20-coin
          // reward just saved, 20 coins are animated, plus any earlier gap between the two values.
          Future.delay(waitBeforeShowingCoins, F.unit).flatMap(__ =>
            params_.gameCoins.transferBinding.strict.animateCurrency(
              gameCoins.savedValue - gameCoins.viewValue
            )
          ).onComplete(f => {
            // After the animation the view is set to the saved value, so the next reward's
            // difference starts from a matching display.
            gameCoins.viewValue = gameCoins.savedValue;
            f.onComplete(__ => _coinsViewEnabled.value = false);
          });
        });
    }

    protected abstract Duration waitBeforeShowingCoins { get; }
    public override bool handleBack() => _coinsViewEnabled.value;
  }
}
