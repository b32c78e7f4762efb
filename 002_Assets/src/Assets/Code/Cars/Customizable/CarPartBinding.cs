/*
 * Base asset for a customizable car part. It holds a coin price multiplier, colour palettes plus
 * extra colours, a serialized GUID and an optional UI override, while subclasses supply the part
 * type. The GUID names the part's sprite resource under the CarParts folder. A UI override carries
 * its own GUID, which selects sprites under CarPartsUIOverride. Both loaders are built lazily from
 * these GUIDs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using JetBrains.Annotations;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using UnityEngine.Serialization;
using static com.beltelor.ObroVia.BuildPaths;

namespace Assets.Code.Cars.Customizable {
  public abstract class CarPartBinding : ScriptableObject {
    [SerializeField, Help(HelpType.Info, "Price multiplier when purchasing part with coins")]
    [FormerlySerializedAs("_basePriceMultiplier")]
    float _coinPriceMultiplier = 1;

    [SerializeField, NotNull] ColorPalette[] _colorPalettes = F.emptyArray<ColorPalette>();

    [SerializeField, NotNull] ColorData[] _additionalColors = F.emptyArray<ColorData>();
    /// <summary>
    /// Takes every palette's colours in palette order, then appends the additional colours;
    /// duplicates are kept, and a new list is built on each read.
    /// </summary>
    public ImmutableList<ColorData> allColors =>
      _colorPalettes.SelectMany(a => a.colors.a)
      .Concat(_additionalColors)
      .ToImmutableList();

    [SerializeField, HideInInspector, NotNull, UniqueGuid] byte[] _guid;
    /// <summary>
    /// Rebuilt from the bytes on each read; the System.Guid byte-array constructor throws unless it
    /// gets exactly 16 bytes.
    /// </summary>
    [UsedImplicitly, Inspect]
    public System.Guid guid => new System.Guid(_guid);

    [SerializeField, NotNull] UnityOptionUIOverrideData _uiOverride;
    public Option<UIOverrideData> uiOverride =>
      (UnityOption<UIOverrideData>) _uiOverride;

    readonly LazyVal<IAssetLoader<CarPartSprites>> partLoaderLazy;

    protected CarPartBinding() {
      // Unity fills in serialized fields after the constructor runs, so the GUID is read only when
      // the loader is first needed. It then becomes the resource name, and the loaded reference is
      // mapped to its sprites.
      partLoaderLazy = F.lazy(() =>
        new AssetLoader<CarPartSpritesReference>(
          resourceName: guid.ToString(),
          resourceDir: "CarParts",
          buildDir: GENERATED_RESOURCES_DIR / "CarParts"
        ).map(a => a.reference)
      );
    }

    public float coinPriceMultiplier => _coinPriceMultiplier;

    [Serializable]
    public class UIOverrideData {
      [SerializeField, HideInInspector] byte[] _guid;
      [UsedImplicitly, Inspect]
      public System.Guid guid => new System.Guid(_guid);

      private UIOverrideData() {
        // Built on first use. If this fails, for example on a missing or wrongly sized GUID, the
        // error is logged. In play mode it is then rethrown, while in the editor the loader
        // becomes null.
        lazyLoader = F.lazy(() => {
          try {
            var guid = new System.Guid(_guid);
            return new AssetLoader<CarPartSpritesUIOverrideReference>(
              resourceName: guid.ToString(),
              resourceDir: "CarPartsUIOverride",
              buildDir: GENERATED_RESOURCES_DIR / "CarPartsUIOverride"
            ).map(a => a.reference);
          }
          catch (Exception e) {
            Log.d.error($"Error while setting up UIOverrideData loader {e}");
            if (Application.isPlaying) throw;
            return null;
          }
        });
      }

      readonly LazyVal<IAssetLoader<CarPartSpritesUIOverride>> lazyLoader;
      /// <summary>
      /// Forces the lazy value, so any setup error appears on the first read of this property.
      /// </summary>
      public IAssetLoader<CarPartSpritesUIOverride> loader => lazyLoader.strict;
    }

    public abstract CarPartType type { get; }

    [Serializable]
    class UnityOptionUIOverrideData : UnityOption<UIOverrideData> { }

    public IAssetLoader<CarPartSprites> partLoader => partLoaderLazy.strict;
  }
}
