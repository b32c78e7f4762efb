/*
 * Describes one car as a Unity asset: its title, unique identifier, sprites, optional prefab
 * override and mini-game flag, all exposed read-only. A lazily created loader fetches the car's
 * assets by identifier from the generated CarAssets folder, and validation reports an empty or
 * untrimmed title or identifier.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.validations;
using Assets.Code.Cars.assets;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Cars {
  public class CarBinding : ScriptableObject, OnObjectValidate {
    [SerializeField, NotNull] string _title;
    [SerializeField, NotNull  /* Unique id*/] 
    [UniqueValue("Car identifier")] string _uniqueIdentifier;
    [SerializeField, NotNull] CarSprites _sprites;
    [SerializeField, NotNull, Help(HelpType.Warning, "If this is set it overrides the physics from the world.")] 
    UnityOptionBaseCar _carPrefabOverride;

    [UnityEngine.SerializeField] bool _supportsMiniGames = true;
    public bool supportsMiniGames => _supportsMiniGames;

    /// <summary>
    /// Built on first access, so the lambda reads _uniqueIdentifier then rather than in the
    /// constructor, which runs before Unity fills serialized fields.
    /// </summary>
    [HideInInspector] public readonly LazyVal<IAssetLoader<CarAssetsSO>> assetLoader;

    protected CarBinding() {
      // The loader yields a CarAssetsReference; map unwraps it to its reference so callers see
      // CarAssetsSO.
      assetLoader = F.lazy(() => 
        new AssetLoader<CarAssetsReference>(_uniqueIdentifier, "CarAssets", BuildPaths.GENERATED_RESOURCES_DIR / "CarAssets")
        .map(a => a.reference)
      );
    }

    public string title => _title;
    public string uniqueIdentifier => _uniqueIdentifier;
    public CarSprites sprites => _sprites;
    public UnityOptionBaseCar carPrefabOverride => _carPrefabOverride;
    
    /// <summary>
    /// Each field yields at most one error, the empty check taking precedence over trimming, so two
    /// errors at most; a title of " Rally" reports that it needs trimming.
    /// </summary>
    public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent) {
      if (_title.isNullOrEmpty()) yield return new ErrorMsg($"{nameof(_title)} is null or empty", this);
      else if (_title.isTrimmable()) yield return new ErrorMsg($"{nameof(_title)} ({_title}) needs trimming!", this);

      if (_uniqueIdentifier.isNullOrEmpty()) yield return new ErrorMsg($"{nameof(_uniqueIdentifier)} is null or empty", this);
      else if (_uniqueIdentifier.isTrimmable()) yield return new ErrorMsg($"{nameof(_uniqueIdentifier)} ({_uniqueIdentifier}) needs trimming!", this);
    }
  }
}
