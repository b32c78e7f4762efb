/*
 * Keeps one game-object pool per particle prefab and lends instances from it.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Pools;
using Smooth.Dispose;
using UnityEngine;

namespace Assets.Code.Utils {
  static class ParticlePool {
    /// <summary>
    /// Static, so pools and their instances last for the whole run and are shared by every caller.
    /// </summary>
    static readonly Dictionary<PooledParticles, GameObjectPool<PooledParticles>> dict =
      new Dictionary<PooledParticles, GameObjectPool<PooledParticles>>();

    public static Disposable<PooledParticles> borrow(PooledParticles prefab) {
      GameObjectPool<PooledParticles> pool;
      // A pool is built the first time a prefab is borrowed and reused after that.
      if (!dict.TryGetValue(prefab, out pool)) {
        pool = GameObjectPool.a(GameObjectPool.Init<PooledParticles>.withReparenting(
          $"{nameof(PooledParticles)} - {prefab}",
          () => {
            var instance = Object.Instantiate(prefab);
            // Pooled instances are kept across scene loads so the static pool keeps pointing to
            // live objects.
            Object.DontDestroyOnLoad(instance.gameObject);
            return instance;
          },
          null, null, true, null
        ));
        dict[prefab] = pool;
      }
      return pool.BorrowDisposable();
    }
  }
}
