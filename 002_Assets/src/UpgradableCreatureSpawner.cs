using System.Collections.Immutable;
using System.Linq;
using Code.Blocks;
using com.beltelor.TLPLib.Collection;
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/CreatureSpawner")]
public class UpgradableCreatureSpawner : UpgradableSO<CreatureSpawnerUpgradeData, CreatureSpawnerUpgradeDataWithPrice> {
    /// <summary>
    /// Save key; keep stable so saved progress is still found.
    /// </summary>
    public override string preferencesKey { get; } = "creature-spawner";

    /// <summary>
    /// The creatures the spawner item can spawn at a level: the initial value's creature and the
    /// one each reached level adds (level index 2 adds those of levels[0] and levels[1]). Unset
    /// entries are skipped; at least one creature must be set.
    /// </summary>
    public NonEmpty<ImmutableArray<Creature>> creatureSpawnRoster(int levelIndex) =>
        new[] { initialValue }
            .Concat(levels.Take(levelIndex).Select(level => level.data))
            .Select(data => data.creatureAddedToSpawnRoster)
            .Where(creature => creature)
            .ToImmutableArray()
            .toNonEmpty().get;
}
