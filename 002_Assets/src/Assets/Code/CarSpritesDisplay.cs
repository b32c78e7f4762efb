/*
 * Shows a car's title in a set of text fields and spawns the car's sprite prefab as a UI icon
 * under a parent transform. setCarWithCurrentParts stores a scale and publishes the car into a
 * reactive ref. Start combines that ref with the visibility flag and feeds a loader built from the
 * car's current parts into a single-item loader. Each loader state replaces the spawned instance,
 * then positions, scales and layers the new one and publishes it through carSprites. Sorting-order
 * changes are applied as differences from the last applied offset, and subscriptions registered on
 * tracker, including the loader, are disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using unity_setting_handles;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Reactive.RxValOps;
using static com.beltelor.TLPLib.Extensions.BoolExts;
using static com.beltelor.TLPLib.Functional.Option;
using static com.beltelor.TLPLib.ResourceReference.LoaderExts;
using static com.beltelor.TLPLib.Reactive.ObservableOps;
using static com.beltelor.TLPLib.Extensions.GameObjectExts;

namespace Assets.Code {
    /// Constructs car sprites and tracks loading state for that process.
    public class CarSpritesDisplay : MonoBehaviour, IMB_Start, IMB_OnDestroy {
        /// <summary>
        /// Starts empty, so the name and loading subscriptions in Start do nothing until
        /// setCarWithCurrentParts supplies a car.
        /// </summary>
        readonly IRxRef<Option<CarData>> currentCar = RxRef.a(F.none<CarData>());
        readonly DisposableTracker tracker = new DisposableTracker();

        /// <summary>
        /// Every element receives the same title from the first subscription in Start; an empty
        /// array updates nothing.
        /// </summary>
        [SerializeField, NotNull, Help(HelpType.Info, "Some displays do not show names. Others might have more than one name. For example lockable car button can has different text styles for different states.")]
        Text[] carNames;

        /// Parent where spawned icons will go.
        [SerializeField, NotNull]
        Transform iconParent;

        /// <summary>
        /// When false, the spawned icon sits at the parent's origin instead of at the prefab's own
        /// UI offset.
        /// </summary>
        [SerializeField] bool useIconOffset = true;

        /// <summary>
        /// Holds the currently spawned instance; Start replaces it on every loader state, and the
        /// layer subscription reads it.
        /// </summary>
        readonly IRxRef<Option<CarSprites>> _carSprites = RxRef.a(F.none<CarSprites>());
        public IRxVal<Option<CarSprites>> carSprites => _carSprites;

        /// <summary>
        /// Read only when an icon is spawned, so a new scale affects the next spawned instance, not
        /// one already placed.
        /// </summary>
        float scale;
        /// <summary>
        /// The sorting-order offset already added to the current instance's renderers, used to turn
        /// the next offset into a difference.
        /// </summary>
        int currentSortingOrderOffset;

        public void setCarWithCurrentParts(CarsSkinModel carModel, CarMaterialFactory carMaterialFactory, float scale=30f) {
            this.scale = scale;
            currentCar.value = new CarData(carModel, carMaterialFactory).some();
        }

        /// <summary>
        /// Takes an optional loader and a priority; its itemState reports a loading flag on the
        /// left side and the loaded CarToSpawn on the right.
        /// </summary>
        readonly SingleItemLoader<CarToSpawn> loader = new SingleItemLoader<CarToSpawn>();

        /// <summary>
        /// Objects toggled by setLoadingEnabled while a car is loading.
        /// </summary>
        [SerializeField, NotNull] UnityOptionGameObject loading;

        [HideInInspector]
        public readonly IRxRef<LayerOffset> layerOffsetRef = RxRef.a(
            new LayerOffset(SortingLayers.Car, 0)
        );

        /// <summary>
        /// Starts false, so no sprites load until a caller sets it to true.
        /// </summary>
        [HideInInspector]
        public readonly IRxRef<bool> showCarSprite = RxRef.a(false);

        [HideInInspector]
        public readonly IRxRef<bool> highPriority = RxRef.a(true);

        public struct LayerOffset : IEquatable<LayerOffset> {
            public readonly UnitySortingLayer sortingLayerOverride;
            public readonly int sortingOrderOffset;

            public LayerOffset([NotNull] UnitySortingLayer sortingLayerOverride, int sortingOrderOffset) {
                this.sortingLayerOverride = sortingLayerOverride;
                this.sortingOrderOffset = sortingOrderOffset;
            }

            public bool Equals(LayerOffset other) =>
                sortingLayerOverride != null
                && sortingLayerOverride.id == other.sortingLayerOverride.id
                && sortingOrderOffset == other.sortingOrderOffset;

            public override bool Equals(object obj) =>
                obj is LayerOffset && Equals((LayerOffset) obj);

            public override int GetHashCode() =>
                ((sortingLayerOverride != null ? sortingLayerOverride.GetHashCode() : 0) * 397) ^ sortingOrderOffset;

            public static bool operator ==(LayerOffset left, LayerOffset right) => left.Equals(right);
            public static bool operator !=(LayerOffset left, LayerOffset right) => !left.Equals(right);
        }

        /// <summary>
        /// Static scratch list shared by every instance; changeLayerOffset fills it and clears it
        /// after each use.
        /// </summary>
        static readonly List<Renderer> rendererCache = new List<Renderer>();

        /// <summary>
        /// Pairs the skin model with the material factory used to build its sprites.
        /// </summary>
        public struct CarData : IEquatable<CarData> {
            public readonly CarsSkinModel model;
            public readonly CarMaterialFactory materialFactory;

            public CarData(CarsSkinModel model, CarMaterialFactory materialFactory) {
                this.model = model;
                this.materialFactory = materialFactory;
            }

            public override string ToString() => $"CarData(model: {model}, materialFactory: {materialFactory})";

            public override int GetHashCode() {
                unchecked {
                    return ((model == null ? 0 : model.GetHashCode()) * 397)
                           ^ (materialFactory == null ? 0 : materialFactory.GetHashCode());
                }
            }

            public bool Equals(CarData other) =>
                model.Equals(other.model) && materialFactory.Equals(other.materialFactory);

            public override bool Equals(object obj) =>
                obj is CarData && Equals((CarData) obj);

            public static bool operator ==(CarData left, CarData right) => left.Equals(right);
            public static bool operator !=(CarData left, CarData right) => !left.Equals(right);
        }

        /// <summary>
        /// The loaded part-spawning action together with the prefab it is applied to.
        /// </summary>
        struct CarToSpawn : IEquatable<CarToSpawn> {
            public readonly CarSprites.SpawnCarParts spawnParts;
            public readonly CarSprites prefab;

            public CarToSpawn(CarSprites.SpawnCarParts spawnParts, CarSprites prefab) {
                this.spawnParts = spawnParts;
                this.prefab = prefab;
            }

            public override string ToString() => $"CarToSpawn(spawnParts: {spawnParts}, prefab: {prefab})";

            public override int GetHashCode() {
                unchecked {
                    return ((spawnParts == null ? 0 : spawnParts.GetHashCode()) * 397)
                        ^ (prefab == null ? 0 : prefab.GetHashCode());
                }
            }

            public bool Equals(CarToSpawn other) => 
                spawnParts.Equals(other.spawnParts) && prefab.Equals(other.prefab);

            public override bool Equals(object obj) =>
                obj is CarToSpawn && Equals((CarToSpawn) obj);

            public static bool operator ==(CarToSpawn left, CarToSpawn right) => left.Equals(right);
            public static bool operator !=(CarToSpawn left, CarToSpawn right) => !left.Equals(right);
        }

        public void Start() {
            // With no car set, the texts keep whatever they showed before.
            currentCar.subscribe(tracker, maybeCarData => {
                foreach (var carData in maybeCarData) 
                    foreach (var carName in carNames) 
                        carName.text = carData.model.binding.title;
            });

            // Load car parts based on car params and visibility flag
            currentCar
                .zip(showCarSprite, (data, show) => show.opt(data).flatten())
                .flatMap(maybeCarData => 
                    maybeCarData
                        .map(carData => 
                            carData.model.currentCarParts.parts.map(parts => {
                                // A new loader is built each time the car's parts value changes; a
                                // missing car or a false visibility flag produces no loader, and
                                // that empty value is assigned to the loader as well.
                                var spritesPrefab = carData.model.binding.sprites;
                                return new CarSprites.Loader(new CarSprites.LoaderArgs(
                                        parts: parts, layer: Layers.UI.some(), 
                                        materialFactory: carData.materialFactory
                                ))
                                    .map(spawnParts => new CarToSpawn(spawnParts, spritesPrefab));
                        })
                    ).extract()
                )
                .subscribe(gameObject, maybeLoader => loader.currentLoader.value = maybeLoader);

            // Maps true to High and false to Low on the loader.
            highPriority.subscribe(gameObject,
                h => loader.priority.value = h ? LoadPriority.High : LoadPriority.Low
            );

            // The old instance is destroyed before the new one is spawned, and the loading
            // indicator is turned off only once the new instance exists.
            loader.itemState.subscribe(gameObject, itemState => {
                if (itemState.leftValue.exists(a => a.value)) {
                    setLoadingEnabled(true);
                }
                // Runs at most once; the offset resets to 0 because a freshly spawned instance
                // starts with its prefab's sorting orders.
                foreach (var old in _carSprites.value) {
                    Destroy(old.gameObject);
                    _carSprites.value = Option<CarSprites>.None;
                    currentSortingOrderOffset = 0;
                }
                foreach (var data in itemState.rightValue) {
                    var icon = Instantiate(data.prefab);
                    data.spawnParts(icon);
                    icon.transform.SetParent(iconParent, false);
                    icon.gameObject.setLayerRecursively((int) Layers.UI);
                    // For example, offset (0.5, 1), scale 30 and icon factor 2 give a local
                    // position of (30, 60, 0).
                    icon.transform.localPosition = (useIconOffset ? (Vector3) icon.uiIconOffset : Vector3.zero) * scale * icon.iconScaleFactor;
                    icon.transform.localScale = UnityEngine.Vector3.one * scale * icon.iconScaleFactor;
                    setLoadingEnabled(false);

                    // Layers are applied before initUi and before publishing, so subscribers to
                    // carSprites receive an already layered instance.
                    refreshLayers(layerOffsetRef.value, icon);
                    icon.initUi();

                    _carSprites.value = icon.some();
                }
            });
            // The loader is disposed together with the tracker's subscriptions in OnDestroy.
            tracker.track(loader);

            // In theory we could dispose the subscription manually, but we don't need it for now, 
            // and this is cleaner.
            layerOffsetRef.subscribe(tracker, layerOffset => {
                // Only the current instance is restacked; an instance spawned later gets the
                // current offset at spawn.
                foreach (var sprites in _carSprites.value) {
                    refreshLayers(layerOffset, sprites);
                }
            });
        }

        /// <summary>
        /// Passes the previously applied offset, then records the new one so the next call adds
        /// only the difference.
        /// </summary>
        void refreshLayers(LayerOffset layerOffset, CarSprites sprites) {
            changeLayerOffset(sprites.gameObject, currentSortingOrderOffset, layerOffset);
            currentSortingOrderOffset = layerOffset.sortingOrderOffset;
        }

        static void changeLayerOffset(
            GameObject go, int previousSortingOrderOffset, LayerOffset layerOffset
        ) {
            // Inactive children are included, so hidden renderers are restacked too.
            go.GetComponentsInChildren(true, rendererCache);
            var sortingLayerId = layerOffset.sortingLayerOverride.id;
            // For example, previous offset 5 and new offset 8 add 3 to each renderer's order; the
            // sorting layer itself is replaced outright.
            var sortingOrderOffset = -previousSortingOrderOffset + layerOffset.sortingOrderOffset;
            foreach (var cached in rendererCache) {
                cached.sortingLayerID = sortingLayerId;
                cached.sortingOrder += sortingOrderOffset;
            }
            rendererCache.Clear();
        }

        public void OnDestroy() => tracker.Dispose();

        /// <summary>
        /// Does nothing when no loading object is set.
        /// </summary>
        void setLoadingEnabled(bool enabled) {
            foreach (var go in loading.value)
                go.SetActive(enabled);
        }
    }
}
