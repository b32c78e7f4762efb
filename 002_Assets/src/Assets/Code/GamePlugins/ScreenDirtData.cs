/*
 * Asset listing dirt prefabs. Its Init listens to splash events from all WaterFloatSimple
 * components under a car and keeps only mud-tagged ones, limited with onceEvery to one second. For
 * each one that passes, it instantiates a random dirt prefab. Dispose ends the subscription.
 */
using com.beltelor.TLPLib.validations;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using System.Linq;
using unity_setting_handles;

namespace Assets.Code.GamePlugins {
    [CreateAssetMenu(menuName = "Game/Screen dirt data")]
    [AdvancedInspector(true)]
    public class ScreenDirtData : ScriptableObject {
        [SerializeField, NotNull, NonEmpty] GameObject[] dirtPrefabs;

        public class Init : System.IDisposable {
            readonly ScreenDirtData backing;
            readonly ISubscription subscription;
            
            public Init(ScreenDirtData backing, BaseCar car) {
                this.backing = backing;

                // Components are collected once, here, so WaterFloatSimple children added later
                // are not listened to. The no-op tracker leaves Dispose as the only way to stop
                // the subscription.
                subscription = car.transform.GetComponentsInChildren<WaterFloatSimple>().Select(c => c.splash).ToArray()
                    .joinAll().filter(t => t.CompareTag(Tags.mud)).onceEvery(1.second()).subscribe(NoOpDisposableTracker.instance, _ => {
                        spawn();
                    });
            }

            void spawn() {
                // Spawned with no parent, so the dirt object is not destroyed with this Init or
                // the car.
                Object.Instantiate(backing.dirtPrefabs.random().get);
            }

            public void Dispose() {
                subscription.unsubscribe();
            }
        }
    }
}
