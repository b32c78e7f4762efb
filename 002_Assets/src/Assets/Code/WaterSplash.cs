/*
 * Keeps pools of particle objects for water effects: one for plain splashes, one for smoke, and
 * one per world-configured splash type matched by collider tag. init must run before smoke or
 * splash, and initWorld replaces the tag table while reusing a pool whenever a particle prefab has
 * been seen before. Each effect borrows an object, moves it to the position, emits particles from
 * a ParticleSystem in its children and returns it to its pool after a delay.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using Smooth.Dispose;
using UnityEngine;
using Object = UnityEngine.Object;
using static com.beltelor.TLPLib.Extensions.IDictionaryExts;
using static System.Linq.Enumerable;

namespace Assets.Code {
    public static class WaterSplash {
        static GameObjectPool<GameObject> simpleSplashPool;
        /// <summary>
        /// Empty until initWorld runs, so splash falls back to the simple pool.
        /// </summary>
        static Tpl<WorldBindingLevelPart.SplashParticleData, GameObjectPool<GameObject>>[] tagSplashPools = 
            new Tpl<WorldBindingLevelPart.SplashParticleData, GameObjectPool<GameObject>>[0];
        static GameObjectPool<GameObject> smokePool;
        static readonly Dictionary<GameObject, GameObjectPool<GameObject>> poolCache = 
            new Dictionary<GameObject, GameObjectPool<GameObject>>();

        public static void init(GameObject prefabSplash, GameObject prefabSmoke) {
            simpleSplashPool = createPool(prefabSplash, "Simple splash pool");
            smokePool = createPool(prefabSmoke, "Smoke pool");
        }

        public static void initWorld(List<WorldBindingLevelPart.SplashParticleData> splashParticles) {
            tagSplashPools = splashParticles.Select(spd => {
                // poolCache keeps one pool per particle prefab, so calling initWorld again does
                // not create a second pool for the same prefab.
                var pool = poolCache.getOrUpdate(spd.particle, () =>
                    createPool(spd.particle, "Splash pool")
                );
                return F.t(spd, pool);
            }).ToArray();
        }

        static GameObjectPool<GameObject> createPool(GameObject prefab, string poolName) =>
            GameObjectPool.a(
                GameObjectPool.Init<GameObject>
                .withReparenting(poolName, () => {
                    // Pooled objects are kept across scene loads.
                    var newObject = Object.Instantiate(prefab);
                    Object.DontDestroyOnLoad(newObject);
                    return newObject;
                })
            );

        public static void smoke(Vector3 position) => emitParticles(smokePool, position, 5);

        public static void splash(Collider2D collider, Vector3 position, float strength) {
            var emitCountMultiplier = 10f;
            var pool = simpleSplashPool;
            // There is no break, so when several tags match, the last matching entry sets both the
            // pool and the multiplier.
            for (int i = 0; i < tagSplashPools.Length; i++) {
                if (collider.CompareTag(tagSplashPools[i]._1.tag))
                {
                    pool = tagSplashPools[i]._2;
                    emitCountMultiplier = tagSplashPools[i]._1.emitCountMultiplier;
                }
            }
            // For example, strength 0.4 with multiplier 10 rounds to 4 and emits nothing, while
            // 0.6 gives 6 particles.
            var particleCount = Mathf.RoundToInt(strength * emitCountMultiplier);
            if (particleCount < 5) return;
            emitParticles(pool, position, particleCount);
        }

        static void emitParticles(
            GameObjectPool<GameObject> pool, Vector3 position, int count
        ) {
            Disposable<GameObject> go = pool.BorrowDisposable();
            go.value.transform.position = position;
            go.value.GetComponentInChildren<ParticleSystem>().Emit(count);
            // The object stays borrowed until the delay ends, so overlapping effects each take a
            // separate pooled object.
            ASync.WithDelay(5,
                () => go.Dispose()
            );
        }
    }
}
