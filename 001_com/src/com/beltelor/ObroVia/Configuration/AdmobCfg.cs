/*
 * Value type holding three id strings, an optional maximum content rating and three bool audience
 * flags, with value equality over all seven fields. Equals and GetHashCode read the same fields in
 * the same order, so equal configs hash equal. The == and != operators go through
 * Equals(AdmobCfg). The bool flags are not readonly, so a copy can change after construction, and
 * its hash changes with it.
 */
using System;

namespace com.beltelor.ObroVia.Configuration
{
  public struct AdmobCfg : IEquatable<AdmobCfg>
  {
    /// <summary>
    /// Stored as a byte. AdmobCfgExt.toStr maps each member to a short code.
    /// </summary>
    public enum MaxAdContentRating : byte
    {
      GeneralAudiences_3Plus,
      ParentalGuidance_7Plus,
      Teens_12Plus,
      MatureAudiences_16Plus_18Plus
    }

    public readonly string interstitialId;
    public readonly string bannerId;
    public readonly string rewardedId;
    /// <summary>
    /// Option may be empty. Its own Equals and GetHashCode decide how an empty value compares and
    /// hashes.
    /// </summary>
    public readonly TLPLib.Functional.Option<MaxAdContentRating> maxAdContentRating;
    public bool tagForUnderAgeOfConsent;
    public bool isDesignedForFamilies;
    public bool childDirected;    

    public AdmobCfg(string interstitialId, string bannerId, string rewardedId, 
      TLPLib.Functional.Option<MaxAdContentRating> maxAdContentRating, bool tagForUnderAgeOfConsent, 
      bool isDesignedForFamilies, bool childDirected)
    {
      this.interstitialId = interstitialId;
      this.bannerId = bannerId;
      this.rewardedId = rewardedId;
      this.maxAdContentRating = maxAdContentRating;
      this.tagForUnderAgeOfConsent = tagForUnderAgeOfConsent;
      this.isDesignedForFamilies = isDesignedForFamilies;
      this.childDirected = childDirected;
    }

    public override string ToString()
    {
      // String concatenation writes null ids as empty text. The Option is written through its own
      // ToString.
      return "AdmobCfg(interstitialId: " + interstitialId + ", bannerId: " + bannerId + ", rewardedId: " + rewardedId +
             ", maxAdContentRating: " + maxAdContentRating + ", tagForUnderAgeOfConsent: " + tagForUnderAgeOfConsent +
             ", isDesignedForFamilies: " + isDesignedForFamilies + ", childDirected: " + childDirected + ")";
    }

    public override int GetHashCode()
    {
      unchecked
      {
        int hashCode = 0;
        // Each step multiplies the running value by 397 and XORs in the next field, with overflow
        // allowed by unchecked. The first step starts from 0, so it yields just the interstitialId
        // hash. A null string contributes 0.
        hashCode = (hashCode*397) ^ (interstitialId != null ? interstitialId.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ (bannerId != null ? bannerId.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ (rewardedId != null ? rewardedId.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ maxAdContentRating.GetHashCode();
        hashCode = (hashCode*397) ^ tagForUnderAgeOfConsent.GetHashCode();
        hashCode = (hashCode*397) ^ isDesignedForFamilies.GetHashCode();
        hashCode = (hashCode*397) ^ childDirected.GetHashCode();
        return hashCode;
      }
    }

    public bool Equals(AdmobCfg other)
    {
      // The static string.Equals accepts nulls, so two configs with the same null id compare equal
      // here instead of throwing.
      return string.Equals(interstitialId, other.interstitialId) && string.Equals(bannerId, other.bannerId) && 
        string.Equals(rewardedId, other.rewardedId) && maxAdContentRating.Equals(other.maxAdContentRating) && 
        tagForUnderAgeOfConsent.Equals(other.tagForUnderAgeOfConsent) && 
        isDesignedForFamilies.Equals(other.isDesignedForFamilies) && childDirected.Equals(other.childDirected);
    }

    public override bool Equals(object obj)
    {
      // A null argument is never equal, since this is a struct.
      if (ReferenceEquals(null, obj)) return false;
      // The type test runs before the unboxing cast, so any other boxed type returns false instead
      // of throwing InvalidCastException.
      return obj is AdmobCfg && Equals((AdmobCfg) obj);
    }

    public static bool operator ==(AdmobCfg left, AdmobCfg right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(AdmobCfg left, AdmobCfg right)
    {
      return !left.Equals(right);
    }
  }
}
