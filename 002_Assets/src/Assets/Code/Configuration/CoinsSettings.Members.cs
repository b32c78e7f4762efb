/*
 * Hand-written constructors, ToString, equality and hash members for the coin, car-customization,
 * rate-us, subscription, game-init and level config structs. Each constructor only copies its
 * arguments into fields. Each ToString prints every field by name. Each Equals compares field by
 * field. Each GetHashCode folds the same fields by multiplying by 397 and then XOR-ing, inside
 * unchecked so that overflow wraps instead of throwing. Nested structs and wrapped values are
 * compared through their own Equals, so the equality of CoinsSettings and CarCustomizationCfg
 * rests on the members further down.
 */
using System;
using System.Linq;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  // Members the record attributes on these structs ask for.

  public partial struct CoinsSettings : IEquatable<CoinsSettings> {
    /// <summary>
    /// The array argument is stored as a reference, so later changes to the caller's array also
    /// show through this struct's field.
    /// </summary>
    public CoinsSettings(
      Lottery lottery, int worldCoinPrice, FreeCoinsForRewardedAd coinsToGiveForWatchedRewardedAd,
      ScreensEnum[] screensToShowBuyBox
    ) {
      this.lottery = lottery;
      this.worldCoinPrice = worldCoinPrice;
      this.coinsToGiveForWatchedRewardedAd = coinsToGiveForWatchedRewardedAd;
      this.screensToShowBuyBox = screensToShowBuyBox;
    }

    /// <summary>
    /// A null screensToShowBuyBox prints as empty brackets, the same as an empty array, for example
    /// "screensToShowBuyBox: []".
    /// </summary>
    public override string ToString() =>
      $"{nameof(CoinsSettings)}(" +
      $"{nameof(lottery)}: {lottery}, " +
      $"{nameof(worldCoinPrice)}: {worldCoinPrice}, " +
      $"{nameof(coinsToGiveForWatchedRewardedAd)}: {coinsToGiveForWatchedRewardedAd}, " +
      $"{nameof(screensToShowBuyBox)}: [{string.Join(", ", screensToShowBuyBox ?? new ScreensEnum[0])}])";

    /// <summary>
    /// The screens are compared in order with SequenceEqual, and null is read as an empty array. So
    /// null and empty compare equal, but the same screens in a different order do not.
    /// </summary>
    public bool Equals(CoinsSettings other) =>
      lottery.Equals(other.lottery) && worldCoinPrice == other.worldCoinPrice
      && coinsToGiveForWatchedRewardedAd.Equals(other.coinsToGiveForWatchedRewardedAd)
      && (screensToShowBuyBox ?? new ScreensEnum[0]).SequenceEqual(other.screensToShowBuyBox ?? new ScreensEnum[0]);

    public override bool Equals(object obj) => obj is CoinsSettings other && Equals(other);

    /// <summary>
    /// Only the length of the screen array goes into the hash, with null counting as 0. This keeps
    /// equal values hashing alike: arrays equal under SequenceEqual share a length, and null and
    /// empty both give 0.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hash = lottery.GetHashCode();
        hash = (hash * 397) ^ worldCoinPrice;
        hash = (hash * 397) ^ coinsToGiveForWatchedRewardedAd.GetHashCode();
        hash = (hash * 397) ^ (screensToShowBuyBox == null ? 0 : screensToShowBuyBox.Length);
        return hash;
      }
    }

    public partial struct Lottery : IEquatable<Lottery> {
      /// <summary>
      /// Stores the two lottery prices as given; nothing here checks their range.
      /// </summary>
      public Lottery(int boxPrice, int additionalCarPrice) {
        this.boxPrice = boxPrice;
        this.additionalCarPrice = additionalCarPrice;
      }

      public override string ToString() =>
        $"{nameof(Lottery)}({nameof(boxPrice)}: {boxPrice}, {nameof(additionalCarPrice)}: {additionalCarPrice})";
      /// <summary>
      /// Two lotteries are equal only when both prices match.
      /// </summary>
      public bool Equals(Lottery other) => boxPrice == other.boxPrice && additionalCarPrice == other.additionalCarPrice;
      public override bool Equals(object obj) => obj is Lottery other && Equals(other);
      /// <summary>
      /// For example, boxPrice 10 and additionalCarPrice 3 hash to (10 * 397) ^ 3 = 3970 ^ 3 =
      /// 3969.
      /// </summary>
      public override int GetHashCode() => unchecked((boxPrice * 397) ^ additionalCarPrice);
    }
  }

  public partial struct PartUnlocksForAllCarsCfg : IEquatable<PartUnlocksForAllCarsCfg> {
    public PartUnlocksForAllCarsCfg(bool value) { this.value = value; }

    public override string ToString() => $"{nameof(PartUnlocksForAllCarsCfg)}({nameof(value)}: {value})";
    public bool Equals(PartUnlocksForAllCarsCfg other) => value == other.value;
    public override bool Equals(object obj) => obj is PartUnlocksForAllCarsCfg other && Equals(other);
    public override int GetHashCode() => value.GetHashCode();
  }

  public partial struct PercentOfCarPartsUnlockedFromGroupByDefault : IEquatable<PercentOfCarPartsUnlockedFromGroupByDefault> {
    /// <summary>
    /// The fraction of a group's parts that start unlocked, together with an upper bound on how
    /// many parts that may be; the bound is a uint, so it cannot be negative.
    /// </summary>
    public PercentOfCarPartsUnlockedFromGroupByDefault(float value, uint maxCarPartsUnlocked) {
      this.value = value;
      this.maxCarPartsUnlocked = maxCarPartsUnlocked;
    }

    public override string ToString() =>
      $"{nameof(PercentOfCarPartsUnlockedFromGroupByDefault)}({nameof(value)}: {value}, {nameof(maxCarPartsUnlocked)}: {maxCarPartsUnlocked})";
    /// <summary>
    /// The float is compared with float.Equals, which, unlike ==, treats NaN as equal to NaN. A NaN
    /// value therefore still equals itself and stays consistent with its hash.
    /// </summary>
    public bool Equals(PercentOfCarPartsUnlockedFromGroupByDefault other) =>
      value.Equals(other.value) && maxCarPartsUnlocked == other.maxCarPartsUnlocked;
    public override bool Equals(object obj) => obj is PercentOfCarPartsUnlockedFromGroupByDefault other && Equals(other);
    /// <summary>
    /// Inside unchecked, casting the uint bound to int keeps its bits, so values above int.MaxValue
    /// hash as negative numbers instead of throwing.
    /// </summary>
    public override int GetHashCode() => unchecked((value.GetHashCode() * 397) ^ (int) maxCarPartsUnlocked);
  }

  public partial struct BaseCarPartPrice : IEquatable<BaseCarPartPrice> {
    /// <summary>
    /// The constructor writes _value directly. ToString prints the value member, while Equals and
    /// GetHashCode both use _value.
    /// </summary>
    public BaseCarPartPrice(uint value) { _value = value; }

    public override string ToString() => $"{nameof(BaseCarPartPrice)}({nameof(value)}: {value})";
    public bool Equals(BaseCarPartPrice other) => _value == other._value;
    public override bool Equals(object obj) => obj is BaseCarPartPrice other && Equals(other);
    public override int GetHashCode() => (int) _value;
  }

  public partial struct CarCustomizationCfg : IEquatable<CarCustomizationCfg> {
    /// <summary>
    /// Groups the three customization sub-configs with the flag for showing the customization
    /// tutorial.
    /// </summary>
    public CarCustomizationCfg(
      PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg,
      PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault,
      BaseCarPartPrice baseCoinPrice, bool showCustomizationTutorial
    ) {
      this.partUnlocksForAllCarsCfg = partUnlocksForAllCarsCfg;
      this.percentOfCarPartsUnlockedFromGroupByDefault = percentOfCarPartsUnlockedFromGroupByDefault;
      this.baseCoinPrice = baseCoinPrice;
      this.showCustomizationTutorial = showCustomizationTutorial;
    }

    public override string ToString() =>
      $"{nameof(CarCustomizationCfg)}(" +
      $"{nameof(partUnlocksForAllCarsCfg)}: {partUnlocksForAllCarsCfg}, " +
      $"{nameof(percentOfCarPartsUnlockedFromGroupByDefault)}: {percentOfCarPartsUnlockedFromGroupByDefault}, " +
      $"{nameof(baseCoinPrice)}: {baseCoinPrice}, " +
      $"{nameof(showCustomizationTutorial)}: {showCustomizationTutorial})";

    /// <summary>
    /// Each nested config is compared through its own Equals, so this is only as strict as those
    /// members.
    /// </summary>
    public bool Equals(CarCustomizationCfg other) =>
      partUnlocksForAllCarsCfg.Equals(other.partUnlocksForAllCarsCfg)
      && percentOfCarPartsUnlockedFromGroupByDefault.Equals(other.percentOfCarPartsUnlockedFromGroupByDefault)
      && baseCoinPrice.Equals(other.baseCoinPrice) && showCustomizationTutorial == other.showCustomizationTutorial;

    public override bool Equals(object obj) => obj is CarCustomizationCfg other && Equals(other);

    /// <summary>
    /// Folds the four fields in a fixed order; reordering the lines would change the hash values
    /// but not equality.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hash = partUnlocksForAllCarsCfg.GetHashCode();
        hash = (hash * 397) ^ percentOfCarPartsUnlockedFromGroupByDefault.GetHashCode();
        hash = (hash * 397) ^ baseCoinPrice.GetHashCode();
        hash = (hash * 397) ^ showCustomizationTutorial.GetHashCode();
        return hash;
      }
    }
  }

  public partial struct RateUsData : IEquatable<RateUsData> {
    public RateUsData(Duration delayTime) { this.delayTime = delayTime; }

    public override string ToString() => $"{nameof(RateUsData)}({nameof(delayTime)}: {delayTime})";
    /// <summary>
    /// Equality and hashing defer entirely to Duration.
    /// </summary>
    public bool Equals(RateUsData other) => delayTime.Equals(other.delayTime);
    public override bool Equals(object obj) => obj is RateUsData other && Equals(other);
    public override int GetHashCode() => delayTime.GetHashCode();
  }

  public partial struct SubscriptionData : IEquatable<SubscriptionData> {
    public SubscriptionData(Duration countdownTime, bool pitchTextVariantIsA) {
      this.countdownTime = countdownTime;
      this.pitchTextVariantIsA = pitchTextVariantIsA;
    }

    public override string ToString() =>
      $"{nameof(SubscriptionData)}({nameof(countdownTime)}: {countdownTime}, {nameof(pitchTextVariantIsA)}: {pitchTextVariantIsA})";
    /// <summary>
    /// Both the countdown Duration and the bool must match.
    /// </summary>
    public bool Equals(SubscriptionData other) =>
      countdownTime.Equals(other.countdownTime) && pitchTextVariantIsA == other.pitchTextVariantIsA;
    public override bool Equals(object obj) => obj is SubscriptionData other && Equals(other);
    public override int GetHashCode() => unchecked((countdownTime.GetHashCode() * 397) ^ pitchTextVariantIsA.GetHashCode());
  }

  public partial struct InitGameSettings : IEquatable<InitGameSettings> {
    /// <summary>
    /// Both counts are unsigned, so negative values cannot be stored.
    /// </summary>
    public InitGameSettings(uint initLORVARELConfigAtNthLevelLoad, uint initLORVARELAdsAtNthLevelLoad) {
      this.initLORVARELConfigAtNthLevelLoad = initLORVARELConfigAtNthLevelLoad;
      this.initLORVARELAdsAtNthLevelLoad = initLORVARELAdsAtNthLevelLoad;
    }

    public override string ToString() =>
      $"{nameof(InitGameSettings)}(" +
      $"{nameof(initLORVARELConfigAtNthLevelLoad)}: {initLORVARELConfigAtNthLevelLoad}, " +
      $"{nameof(initLORVARELAdsAtNthLevelLoad)}: {initLORVARELAdsAtNthLevelLoad})";
    public bool Equals(InitGameSettings other) =>
      initLORVARELConfigAtNthLevelLoad == other.initLORVARELConfigAtNthLevelLoad
      && initLORVARELAdsAtNthLevelLoad == other.initLORVARELAdsAtNthLevelLoad;
    public override bool Equals(object obj) => obj is InitGameSettings other && Equals(other);
    /// <summary>
    /// Each count is cast to int inside unchecked before combining, so large values wrap instead of
    /// throwing.
    /// </summary>
    public override int GetHashCode() =>
      unchecked(((int) initLORVARELConfigAtNthLevelLoad * 397) ^ (int) initLORVARELAdsAtNthLevelLoad);
  }

  public partial struct LevelCfg : IEquatable<LevelCfg> {
    /// <summary>
    /// Holds the optional hero damage multiplier through its serializable wrapper, which may itself
    /// be null.
    /// </summary>
    public LevelCfg(UnityOptionHeroDamageMultiplier heroDamageMultiplierOpt) {
      _heroDamageMultiplierOpt = heroDamageMultiplierOpt;
    }

    public override string ToString() => $"{nameof(LevelCfg)}({nameof(heroDamageMultiplierOpt)}: {heroDamageMultiplierOpt})";
    /// <summary>
    /// Compares the Option held by each wrapper, boxed so that a null wrapper compares as null. Two
    /// null wrappers are equal, and a null wrapper never equals a wrapper that is present.
    /// </summary>
    public bool Equals(LevelCfg other) =>
      Equals(_heroDamageMultiplierOpt == null ? null : (object) _heroDamageMultiplierOpt.value,
        other._heroDamageMultiplierOpt == null ? null : (object) other._heroDamageMultiplierOpt.value);
    public override bool Equals(object obj) => obj is LevelCfg other && Equals(other);
    /// <summary>
    /// A null wrapper hashes to 0; otherwise the hash is that of the wrapped Option.
    /// </summary>
    public override int GetHashCode() => _heroDamageMultiplierOpt == null ? 0 : _heroDamageMultiplierOpt.value.GetHashCode();
  }
}
