namespace com.beltelor.ObroVia.utilities.packetzoom {
  /// <summary>
  /// Immutable; a default-constructed instance leaves both appId and apiKey null.
  /// </summary>
  public struct PacketZoomBakedData {
    /// <summary>
    /// I can't add [CanBeNull] annotation here because of a bug in unity https://goo.gl/4Y7fm8
    /// </summary>
    public readonly string appId, apiKey;

    public PacketZoomBakedData(string appId, string apiKey) {
      this.appId = appId;
      this.apiKey = apiKey;
    }
  }
}
