/*
 * Maps each MaxAdContentRating member to a short code: G, PG, T or MA.
 */
using System;

namespace com.beltelor.ObroVia.Configuration
{
  public static class AdmobCfgExt
  {
    public static string toStr(this AdmobCfg.MaxAdContentRating rating)
    {
      switch (rating)
      {
        case AdmobCfg.MaxAdContentRating.GeneralAudiences_3Plus:
          return "G";
        case AdmobCfg.MaxAdContentRating.ParentalGuidance_7Plus:
          return "PG";
        case AdmobCfg.MaxAdContentRating.Teens_12Plus:
          return "T";
        case AdmobCfg.MaxAdContentRating.MatureAudiences_16Plus_18Plus:
          return "MA";
        // Reached only by a number cast into the enum that matches no member, which throws
        // ArgumentOutOfRangeException.
        default:
          throw new ArgumentOutOfRangeException("rating", rating, null);
      }
    }
  }
}
