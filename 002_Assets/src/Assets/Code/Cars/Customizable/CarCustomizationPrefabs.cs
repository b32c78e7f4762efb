/*
 * Asset holding the customization screen prefab and the car part groups. Its constructor sets up a
 * loader for the CustomizableCarParts resource and a lazy value that loads that group
 * synchronously and copies its parts into an immutable array.
 */
using System.Collections.Immutable;
using JetBrains.Annotations;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class CarCustomizationPrefabs : ScriptableObject {
    [NotNull, NonEmpty] public CarPartGroup[] parts__onlyInEditor;
    [SerializeField, NotNull] Assets.Code.Screens.CarCustomization.CarCustomizationScreen _screenPrefab;

    CarCustomizationPrefabs() {
      partsLoader = new AssetLoader<CarPartGroup>(
        resourceName: "CustomizableCarParts",
        resourceDir: "",
        buildDir: BuildPaths.GENERATED_RESOURCES_DIR
      );

      // The load sits inside a lambda, so building the asset loads nothing; the work happens when
      // carParts is first forced.
      carParts = F.lazy(() => partsLoader.loadSync().parts.ToImmutableArray());
    }

    public TagPrefab<Screens.CarCustomization.CarCustomizationScreen> screenPrefab =>
      TagPrefab.a(_screenPrefab);

    public readonly IAssetLoader<CarPartGroup> partsLoader;
    public readonly LazyVal<ImmutableArray<CarPartBinding>> carParts;
  }
}
