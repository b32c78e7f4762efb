using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's coins. Also counts every coin ever gained, which spending does not lower.
  /// </summary>
  public class GameCoinsModel : CurrencyModel {
    readonly PrefVal<int> _totalCoinsOverLifetime = PrefVal.player.integer("coins-total-over-lifetime", 0);
    public IRxVal<int> totalCoinsOverLifetime => _totalCoinsOverLifetime;

    public GameCoinsModel(IDisposableTracker tracker) : base("coins") {
      var last = savedValue;
      saved.subscribe(tracker, current => {
        if (current > last) _totalCoinsOverLifetime.value += current - last;
        last = current;
      });
    }
  }

  /// <summary>The player's premium currency (gems).</summary>
  public class PremiumCurrencyModel : CurrencyModel {
    public PremiumCurrencyModel() : base("premium-currency") {}
  }
}
