using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>Where one network's fetch stands, as the waterfall controller tracks it.</summary>
  public interface IAdNetworkState<A> {
    /// <summary>The fetched ad, while one is ready.</summary>
    Option<A> value { get; }
    /// <summary>False while the fetch is still going on (started or delayed).</summary>
    bool finished { get; }
  }

  public static class AdNetworkState<A> {
    public sealed class Started : IAdNetworkState<A> {
      Started() { }
      public static readonly IAdNetworkState<A> instance = new Started();
      public Option<A> value => Option<A>.None;
      public bool finished => false;
      public override string ToString() => nameof(Started);
    }

    /// <summary>The fetch took longer than the timeout, but may still complete.</summary>
    public sealed class StartedDelayed : IAdNetworkState<A> {
      StartedDelayed() { }
      public static readonly IAdNetworkState<A> instance = new StartedDelayed();
      public Option<A> value => Option<A>.None;
      public bool finished => false;
      public override string ToString() => nameof(StartedDelayed);
    }

    public sealed class Ready : IAdNetworkState<A> {
      readonly A ad;
      public Ready(A ad) { this.ad = ad; }
      public Option<A> value => F.some(ad);
      public bool finished => true;
      public override string ToString() => $"{nameof(Ready)}({ad})";
    }

    /// <summary>The ad was handed out and is being shown.</summary>
    public sealed class Retrieved : IAdNetworkState<A> {
      Retrieved() { }
      public static readonly IAdNetworkState<A> instance = new Retrieved();
      public Option<A> value => Option<A>.None;
      public bool finished => true;
      public override string ToString() => nameof(Retrieved);
    }

    public sealed class NoAd : IAdNetworkState<A> {
      NoAd() { }
      public static readonly IAdNetworkState<A> instance = new NoAd();
      public Option<A> value => Option<A>.None;
      public bool finished => true;
      public override string ToString() => nameof(NoAd);
    }
  }
}
