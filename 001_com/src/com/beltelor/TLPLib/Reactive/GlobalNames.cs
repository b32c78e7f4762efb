// The observable interfaces as files name them without a namespace. Files that import both System
// and com.beltelor.TLPLib.Reactive would otherwise find IObservable/IObserver twice (the runtime has
// its own System.IObservable<T>); a name in the global namespace is found before either import.
// They are the library's interfaces: the library hands out these, and takes the Reactive ones they
// extend, so values flow from either spelling into the Reactive one.
public interface IObservable<out A> : com.beltelor.TLPLib.Reactive.IObservable<A> {}
public interface IObserver<in A> : com.beltelor.TLPLib.Reactive.IObserver<A> {}
