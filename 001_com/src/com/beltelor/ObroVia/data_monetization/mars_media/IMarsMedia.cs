namespace com.beltelor.ObroVia.data_monetization.mars_media {
  /// <summary>The Mars Media data monetization SDK.</summary>
  public interface IMarsMedia {
  }
}
