namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdAvailability { NotAvailable, Available, LimitReached }

  public static class AdAvailabilityExt {
    public static bool isAvailable(this AdAvailability availability) => availability == AdAvailability.Available;

    /// <summary>
    /// Inverse of isAvailable: true maps to Available and false to NotAvailable.
    /// </summary>
    public static AdAvailability toAvailability(bool available) =>
      available ? AdAvailability.Available : AdAvailability.NotAvailable;
  }
}
