/*
 * Converts an upgradable's concrete level types to a shared base type D, so upgradables with
 * different data classes can be handled as one type.
 */
using System.Linq;
using com.beltelor.TLPLib.Collection;
using GenerationAttributes;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Immutable;
using static Code.Blocks.MiningTools;

public static class Upgradable {
    /// <summary>
    /// D appears only in the unused example parameter, so passing a D value such as default lets
    /// the compiler infer D. Each level is rebuilt as LevelData&lt;D&gt; in its original order.
    /// </summary>
    public static IUpgradable<D, LevelData<D>> toGeneric<Data, DataWithPrice, D>(
        this IUpgradable<Data, DataWithPrice> upg, D exampleForTypeInference = default
    ) 
        where Data : D
        where DataWithPrice : LevelData<Data>
        => new Upgradable<D, LevelData<D>>(
            upg.title,
            upg.description,
            upg.preferencesKey, 
            upg.initialValue,
            upg.levels.Select(ld => new LevelData<D>(ld.data, ld.price)).ToImmutableList(),
            upg.miningTool
        );
}
