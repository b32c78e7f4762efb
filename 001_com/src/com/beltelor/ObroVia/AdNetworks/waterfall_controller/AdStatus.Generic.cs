using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>What an ad network says about its ad: got one, failed to get one, or it expired.</summary>
  public interface IAdStatus<A> { }

  public static class AdStatus<A> {
    public sealed class GotAd : IAdStatus<A> {
      public readonly A value;
      GotAd(A value) { this.value = value; }
      public static IAdStatus<A> a(A value) => new GotAd(value);
      public override string ToString() => $"{nameof(GotAd)}({value})";
    }

    public sealed class Failure : IAdStatus<A> {
      /// <summary>What the waterfall reports to analytics for this failure.</summary>
      public readonly AdFetchReportState reportState;
      Failure(AdFetchReportState reportState) { this.reportState = reportState; }

      public static readonly IAdStatus<A>
        generalInstance = new Failure(AdFetchReportState.Fail),
        noFillInstance = new Failure(AdFetchReportState.NoFill);

      public override string ToString() => $"{nameof(Failure)}({reportState})";
    }

    public sealed class AdExpired : IAdStatus<A> {
      AdExpired() { }
      public static readonly IAdStatus<A> instance = new AdExpired();
      public override string ToString() => nameof(AdExpired);
    }
  }
}
