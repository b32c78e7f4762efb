using System;
using System.Collections.Generic;
using Smooth.Dispose;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.Pools {
  public static class GameObjectPool {
    public static GameObjectPool<A> a<A>(Init<A> init) where A : Object => new GameObjectPool<A>(init);
    public static GameObjectPool<A> fromInit<A>(Init<A> init) where A : Object => a(init);

    public class Init<A> where A : Object {
      public readonly string name;
      public readonly Func<A> instantiate;
      /// <summary>Released objects go under the pool's own object (None: they stay where they are).</summary>
      public readonly bool reparent;
      /// <summary>Where the pool's own object goes; null puts it at the root, kept across scenes.</summary>
      public readonly Transform parent;
      /// <summary>Released objects are kept for the next borrow; otherwise they are destroyed.</summary>
      public readonly bool shouldCache;
      /// <summary>Run on an object as it is borrowed and as it is released (null: nothing).</summary>
      public readonly Action<A> onBorrow, onRelease;

      Init(
        string name, Func<A> instantiate, bool reparent, Transform parent, bool shouldCache,
        Action<A> onBorrow = null, Action<A> onRelease = null
      ) {
        this.name = name;
        this.instantiate = instantiate;
        this.reparent = reparent;
        this.parent = parent;
        this.shouldCache = shouldCache;
        this.onBorrow = onBorrow;
        this.onRelease = onRelease;
      }

      public static Init<A> withReparenting(
        string name, Func<A> instantiate, Transform parent = null, Action<A> onBorrow = null,
        bool shouldCache = true, Action<A> onRelease = null
      ) => new Init<A>(name, instantiate, true, parent, shouldCache, onBorrow, onRelease);

      public static Init<A> noReparenting(string name, Func<A> instantiate, bool shouldCache = true) =>
        new Init<A>(name, instantiate, false, null, shouldCache);
    }
  }

  /// <summary>
  /// Reuses instances of a prefab: borrowed objects are active, released ones are deactivated
  /// (and moved under the pool's object when it reparents) until borrowed again.
  /// </summary>
  public class GameObjectPool<A> where A : Object {
    readonly GameObjectPool.Init<A> init;
    readonly Stack<A> free = new Stack<A>();
    Transform _root;

    public GameObjectPool(GameObjectPool.Init<A> init) { this.init = init; }

    static GameObject toGameObject(A a) {
      if (a is GameObject go) return go;
      return (a as Component)?.gameObject;
    }

    Transform root {
      get {
        if (!_root) {
          var go = new GameObject(init.name);
          if (init.parent) go.transform.SetParent(init.parent, false);
          else Object.DontDestroyOnLoad(go);
          _root = go.transform;
        }
        return _root;
      }
    }

    public A borrow() {
      A a;
      do {
        a = free.Count > 0 ? free.Pop() : init.instantiate();
      } while (!a);
      toGameObject(a).SetActive(true);
      init.onBorrow?.Invoke(a);
      return a;
    }

    public void release(A a) {
      init.onRelease?.Invoke(a);
      var go = toGameObject(a);
      if (!init.shouldCache) {
        Object.Destroy(go);
        return;
      }
      go.SetActive(false);
      if (init.reparent) go.transform.SetParent(root, false);
      free.Push(a);
    }

    /// <summary>Borrows an object that goes back to the pool when disposed.</summary>
    public Disposable<A> BorrowDisposable() => Disposable<A>.Borrow(borrow(), release);
  }
}
