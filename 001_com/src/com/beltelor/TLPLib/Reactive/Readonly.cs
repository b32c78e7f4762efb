using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  /// <summary>A value that can be read and listened to but not set by whoever holds this.</summary>
  public sealed class Readonly<A> : IRxVal<A> {
    readonly IRxVal<A> backing;

    public Readonly(IRxVal<A> backing) { this.backing = backing; }

    public A value => backing.value;
    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) => backing.subscribe(tracker, onEvent);
    public override string ToString() => $"{nameof(Readonly<A>)}({backing})";
  }
}
