namespace com.beltelor.GoogleAnalytics {
  /// <summary>A custom dimension slot of Google Analytics, known by its index.</summary>
  public interface IDimension {
  }
}
