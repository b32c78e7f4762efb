/*
 * Constructor, ToString, equality and hash for the FKRs game config, plus serializable optional
 * wrappers for its three optional parts. The four required parts are compared directly through
 * their own Equals. The three optional parts go through opt first, so Equals and GetHashCode see
 * the same Option values and stay consistent with each other.
 */
using System;
using Assets.Code.MiniGames;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Configuration {
  // Members the record attributes on FKRsGameCfgData ask for.
  public partial class FKRsGameCfgData {
    /// <summary>
    /// Stores all seven parts as given; the three UnityOption arguments may be null.
    /// </summary>
    public FKRsGameCfgData(
      CarSelectCfg carSelectCfg, GeneralGameSettingsKids generalKids, CoinsSettings coins,
      LevelFinishRewards levelFinishSettings, UnityOptionMiniGamesCfg miniGamesCfg,
      UnityOptionCarCustomizationCfg carCustomizationCfg, UnityOptionLevelCfg levelCfg
    ) {
      this.carSelectCfg = carSelectCfg;
      this.generalKids = generalKids;
      this.coins = coins;
      this.levelFinishSettings = levelFinishSettings;
      this.miniGamesCfg = miniGamesCfg;
      this.carCustomizationCfg = carCustomizationCfg;
      this.levelCfg = levelCfg;
    }

    public override string ToString() =>
      $"{nameof(FKRsGameCfgData)}(" +
      $"{nameof(carSelectCfg)}: {carSelectCfg}, " +
      $"{nameof(generalKids)}: {generalKids}, " +
      $"{nameof(coins)}: {coins}, " +
      $"{nameof(levelFinishSettings)}: {levelFinishSettings}, " +
      $"{nameof(miniGamesCfg)}: {miniGamesCfg}, " +
      $"{nameof(carCustomizationCfg)}: {carCustomizationCfg}, " +
      $"{nameof(levelCfg)}: {levelCfg})";

    /// <summary>
    /// Turns a null wrapper into None, so a field left unset and a field holding None compare and
    /// hash the same.
    /// </summary>
    static Option<A> opt<A>(UnityOption<A> o) => o == null ? Option<A>.None : o.value;

    /// <summary>
    /// Checks null first, then same reference, before comparing the seven parts in declaration
    /// order.
    /// </summary>
    public bool Equals(FKRsGameCfgData other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return carSelectCfg.Equals(other.carSelectCfg) && generalKids.Equals(other.generalKids)
        && coins.Equals(other.coins) && levelFinishSettings.Equals(other.levelFinishSettings)
        && opt(miniGamesCfg).Equals(opt(other.miniGamesCfg))
        && opt(carCustomizationCfg).Equals(opt(other.carCustomizationCfg))
        && opt(levelCfg).Equals(opt(other.levelCfg));
    }

    /// <summary>
    /// The as cast yields null for any other type, so such objects compare unequal through the null
    /// check.
    /// </summary>
    public override bool Equals(object obj) => Equals(obj as FKRsGameCfgData);

    /// <summary>
    /// Applies opt to the optional parts so that null and None wrappers, which Equals treats as
    /// equal, also hash alike.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hash = carSelectCfg.GetHashCode();
        hash = (hash * 397) ^ generalKids.GetHashCode();
        hash = (hash * 397) ^ coins.GetHashCode();
        hash = (hash * 397) ^ levelFinishSettings.GetHashCode();
        hash = (hash * 397) ^ opt(miniGamesCfg).GetHashCode();
        hash = (hash * 397) ^ opt(carCustomizationCfg).GetHashCode();
        hash = (hash * 397) ^ opt(levelCfg).GetHashCode();
        return hash;
      }
    }
  }

  /// <summary>
  /// A non-generic subclass of UnityOption so Unity can serialize the field; each constructor here
  /// only passes its Option to the base.
  /// </summary>
  [Serializable] public class UnityOptionMiniGamesCfg : UnityOption<MiniGamesCfg> {
    public UnityOptionMiniGamesCfg(Option<MiniGamesCfg> value) : base(value) {}
  }

  [Serializable] public class UnityOptionCarCustomizationCfg : UnityOption<CarCustomizationCfg> {
    public UnityOptionCarCustomizationCfg(Option<CarCustomizationCfg> value) : base(value) {}
  }

  [Serializable] public class UnityOptionLevelCfg : UnityOption<LevelCfg> {
    public UnityOptionLevelCfg(Option<LevelCfg> value) : base(value) {}
  }
}
