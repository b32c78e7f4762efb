namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdWaterfallController {
    /// <summary>An ad taken out of the waterfall.</summary>
    public interface Ad<out A> {
    }
  }

  /// <summary>A waterfall of ad networks that hands out ads of type A (see AdWaterfallController).</summary>
  public interface IAdWaterfallController<A> { }
}
