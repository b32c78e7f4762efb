using Assets.Code.Configuration;
using com.beltelor.TLPLib.Reactive;

namespace cross_level_state {
  /// <summary>
  /// The hero damage multiplier that outlives a single level. It starts at 1, so heroes deal their
  /// plain damage until something sets another value.
  /// </summary>
  public sealed class LevelHeroMultiplier {
    public static readonly LevelHeroMultiplier instance = new LevelHeroMultiplier();

    public readonly IRxRef<HeroDamageMultiplier> currentMultiplier = RxRef.a(new HeroDamageMultiplier(1));

    LevelHeroMultiplier() {}
  }
}
