/*
 * Sponge upgradable asset built on sponge levels and keyed "sponge".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/Sponge")]
public class UpgradableSponge : UpgradableSO<SpongeUpgradeData, SpongeUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "sponge";
}
