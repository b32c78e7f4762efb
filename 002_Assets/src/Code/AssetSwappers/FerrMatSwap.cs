/*
 * Supplies SwapBaseSimple with the string-keyed terrain-material table of a WorldBindingLevelPart,
 * the material array inside each entry, and how to apply one material to the attached
 * Ferr2DT_PathTerrain.
 */
using Assets.Code;
using GenerationAttributes;
using UnityEngine;

namespace Code.AssetSwappers {
  [RequireComponent(typeof(Ferr2DT_PathTerrain))]
  public class FerrMatSwap : SwapBaseSimple<WorldBindingLevelPart.Ferr2DMatArray, Ferr2DT_TerrainMaterial> {
    protected override System.Collections.Generic.IDictionary<string, WorldBindingLevelPart.Ferr2DMatArray> extract(WorldBindingLevelPart lp) =>
      lp.assetSwapFerrMat;

    protected override Ferr2DT_TerrainMaterial[] extract(WorldBindingLevelPart.Ferr2DMatArray arrayStruct) =>
      arrayStruct.array;

    protected override void awake(Ferr2DT_TerrainMaterial element) {
      // RequireComponent on the class keeps a terrain on this object, so GetComponent here finds
      // one.
      GetComponent<Ferr2DT_PathTerrain>().ForceMaterial(element, false, false);
    }

    protected override string typeName => "FerrMatSwap";
  }
}
