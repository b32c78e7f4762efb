/*
 * Describes one network in an ad waterfall. AdWaterfallInit bundles the network, the action that
 * starts a fetch and the stream of ad status changes. AdWaterfallEntry pairs that fixed setup with
 * a state that can change over time.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public class AdWaterfallEntry<A> {
    public readonly AdWaterfallInit<A> init;
    /// <summary>
    /// This field can be reassigned while init stays fixed; consumed reads it, so it reflects the
    /// latest assignment.
    /// </summary>
    public AdWaterfallState state;

    public AdWaterfallEntry(AdWaterfallInit<A> init, AdWaterfallState state) {
      this.init = init;
      this.state = state;
    }

    public AdNetwork network => init.network;
    public bool consumed => state == AdWaterfallState.Consumed;

    public override string ToString() =>
      $"{nameof(AdWaterfallEntry<A>)}[{init.network}, {state}]";
  }

  public static class AdWaterfallInit {
    // Haskell style constructor for better type inference in generic class
    public static AdWaterfallInit<A> a<A>(
      AdNetwork network, System.Action startFetch, IObservable<IAdStatus<A>> adStatusChanged
    ) => new AdWaterfallInit<A>(network, startFetch, adStatusChanged);
  }

  public class AdWaterfallInit<A> {
    public readonly AdNetwork network;
    public readonly System.Action startFetch;
    public readonly IObservable<IAdStatus<A>> adStatusChanged;

    public AdWaterfallInit(
      AdNetwork network, System.Action startFetch, IObservable<IAdStatus<A>> adStatusChanged
    ) {
      this.network = network;
      this.startFetch = startFetch;
      this.adStatusChanged = adStatusChanged;
    }
  }
}
