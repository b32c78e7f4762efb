/*
 * Only Unrestricted counts as allowed; every other ThingRestriction value counts as restricted.
 */
namespace com.beltelor.ObroVia.user_consent {
  public static class ThingRestrictionExts {
    public static bool allowed(this ThingRestriction r) =>
      r == ThingRestriction.Unrestricted;

    public static bool restricted(this ThingRestriction r) =>
      !allowed(r);
  }
}
