/*
 * Base class for upgrade data that also carries a Purchasable. asPurchasable wraps the serialized
 * value in Some, so for these types it is never None.
 */
using UnityEngine;
using GenerationAttributes;
using com.beltelor.TLPLib.Functional;
using static Code.Blocks.MiningTools;
using UnityEngine.UI;

public abstract class ConsumableUpgradeDataWithVisual : UpgradeDataWithVisual {
    [SerializeField] Purchasable _purchasable;

    public override Option<Purchasable> asPurchasable => F.some(_purchasable);
    public Purchasable purchasable => _purchasable;
}
