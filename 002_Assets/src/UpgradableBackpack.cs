/*
 * Backpack upgradable asset, created from the asset menu, built on backpack levels and keyed
 * "backpack".
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;


[CreateAssetMenu(menuName = "Minecraft/Upgradable/Backpack")]
public class UpgradableBackpack : UpgradableSO<BackpackUpgradeData, BackpackUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "backpack";
}
