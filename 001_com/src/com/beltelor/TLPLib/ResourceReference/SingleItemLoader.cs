using System;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.TLPLib.ResourceReference {
  /// <summary>Whether a load is in progress.</summary>
  public struct IsLoading {
    public readonly bool value;
    public IsLoading(bool value) { this.value = value; }
    public override string ToString() => $"{nameof(IsLoading)}({value})";
  }

  /// <summary>
  /// Holds at most one loaded item: setting currentLoader starts loading with it, and itemState
  /// is the loaded item, or whether a load is going on. A load that finishes after the loader
  /// was replaced is dropped.
  /// </summary>
  public class SingleItemLoader<A> : IDisposable {
    public readonly IRxRef<Option<IAssetLoader<A>>> currentLoader = RxRef.a(Option<IAssetLoader<A>>.None);
    public readonly IRxRef<LoadPriority> priority = RxRef.a(LoadPriority.Low);

    readonly IRxRef<Either<IsLoading, A>> _itemState =
      RxRef.a(Either<IsLoading, A>.Left(new IsLoading(false)));
    public IRxVal<Either<IsLoading, A>> itemState => _itemState;

    readonly DisposableTracker tracker = new DisposableTracker();
    int loadId;

    public SingleItemLoader() {
      currentLoader.subscribe(tracker, maybeLoader => {
        var id = ++loadId;
        if (maybeLoader.isNone) {
          _itemState.value = Either<IsLoading, A>.Left(new IsLoading(false));
          return;
        }
        _itemState.value = Either<IsLoading, A>.Left(new IsLoading(true));
        maybeLoader.__unsafeGetValue.loadAsync(priority.value).onComplete(a => {
          if (id == loadId) _itemState.value = Either<IsLoading, A>.Right(a);
        });
      });
    }

    public void Dispose() {
      loadId++;
      tracker.Dispose();
    }
  }
}
