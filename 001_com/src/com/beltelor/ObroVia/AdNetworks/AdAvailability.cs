/*
 * Enumerates the states an ad can be in, with upper-case and synonym aliases, plus helpers that
 * convert between a state and a plain bool.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdAvailability {
    NotAvailable, Available, LimitReached, Loading, NO_CONNECTION,

    /// <summary>
    /// These aliases share their targets' underlying values, so AVAILABLE, Ready and Available
    /// compare equal, and ToString on any of them may print any of the three names.
    /// </summary>
    AVAILABLE = Available, Ready = Available, NOT_AVAILABLE = NotAvailable
  }

  public static class AdAvailabilityExt {
    public static bool isAvailable(this AdAvailability availability) => availability == AdAvailability.Available;

    public static AdAvailability toAvailability(bool available) =>
      available ? AdAvailability.Available : AdAvailability.NotAvailable;
  }
}
