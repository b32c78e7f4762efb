namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdWaterfallController {
    /// <summary>An ad taken out of the waterfall; consumed() is called once it was shown.</summary>
    public interface Ad<out A> {
      AdNetwork network { get; }
      A value { get; }
      void consumed();
    }
  }

  /// <summary>A waterfall of ad networks that hands out ads of type A (see AdWaterfallController).</summary>
  public interface IAdWaterfallController<A> { }
}
