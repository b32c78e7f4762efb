/*
 * Car speed upgradable asset built on speed levels and keyed "car-speed".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minecraft/Upgradable/CarSpeed")]
public class UpgradableCarSpeed : UpgradableSO<CarSpeedUpgradeData, CarSpeedUpgradeDataWithPrice> {
    public override string preferencesKey { get; } = "car-speed";
}
