/*
 * A placed item that, after a delay, picks up every block inside its circle. Each block found is
 * offered to the inventory callback given at placement and then removed. The collected event fires
 * once all of them are handled.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using Code.Blocks.MinecraftUpgradables;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  public class BlockCollector : Block {
    [SerializeField, Help(HelpType.Info, "After delay blocks will be collected")] 
    private float delay = 1f;
    [SerializeField] private LayerMask layerMask;

    [SerializeField, CreateDerived, Tab(Tab.Events)]
    private CodeEvent[] onBlocksCollected = CodeEvent.empty;

    [SerializeField, NotNull]
    private CircleCollider2D _circleCollider2D;

    public override void invokeOnPlaced(
      BlockGridManager gridManager, MinecraftUpgradeModels models, Fn<BlockType, bool> tryToPutInInventory
    ) {
      base.invokeOnPlaced(gridManager, models, tryToPutInInventory);

      // The delayed action is tracked by this game object's disposable tracker rather than left
      // running on its own.
      gameObject
       .asDisposableTracker()
       .track(
            ASync.WithDelay(
              delay, () => {
                // The radius is the collider's radius scaled by the larger local scale axis, so
                // radius 1.5 at scale (2, 3) gives 4.5. Colliders without a Block component are
                // dropped.
                var blocks = Physics2D
                            .OverlapCircleAll(
                                 _circleCollider2D.transform.position,
                                 _circleCollider2D.radius 
                                 * Mathf.Max(transform.localScale.x, transform.localScale.y),
                                 layerMask
                            )
                            .collect(collider => collider.gameObject.GetComponentSafe<Block>());

                foreach (var block in blocks){
                  tryToPutInInventory(block.blockType);
                  Destroy(block.gameObject);
                }

                onBlocksCollected.invoke();
              }
            )
       );
    }
  }
}
