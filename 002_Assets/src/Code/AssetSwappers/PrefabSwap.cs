/*
 * Plugs prefab swapping into SwapBaseSimple: it reads the string-keyed prefab-with-scale table
 * from a WorldBindingLevelPart and the array in each entry, and applies one PrefabAndScale by
 * instantiating it.
 */
using Assets.Code;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using GenerationAttributes;
using UnityEngine;

namespace Code.AssetSwappers {
  public class PrefabSwap : SwapBaseSimple<WorldBindingLevelPart.PrefabAndScaleArray, WorldBindingLevelPart.PrefabAndScale> {
    protected override System.Collections.Generic.IDictionary<string, WorldBindingLevelPart.PrefabAndScaleArray> extract(WorldBindingLevelPart lp) =>
      lp.assetSwapPrefabsWithScale;

    protected override WorldBindingLevelPart.PrefabAndScale[] extract(WorldBindingLevelPart.PrefabAndScaleArray arrayStruct) =>
      arrayStruct.array;

    protected override void awake(WorldBindingLevelPart.PrefabAndScale element) {
      // This transform is passed to the element; unlike FerrMatSwap, no required component is
      // needed.
      element.instantiate(transform);
    }

    protected override string typeName => "PrefabSwap";
  }
}
