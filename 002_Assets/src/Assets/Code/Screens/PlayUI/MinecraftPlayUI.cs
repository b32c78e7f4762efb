using System;
using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using Code.Blocks;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI {
  using com.beltelor.TLPLib.Reactive;
  /// <summary>
  /// The play UI of the block mining game: the player holds a finger on a block to mine it with
  /// the tool it takes, and buys tools and consumables in the pause panel.
  /// </summary>
  public class MinecraftPlayUI : StandardPlayUIBase, IPointerDownHandler, IDragHandler, IPointerUpHandler {
    /// <summary>The upgrades of the mining game, and the block that each consumable places.</summary>
    [Serializable] public class Upgradables {
      [SerializeField, NotNull] UpgradableBackpack _backpack;
      [SerializeField, NotNull] UpgradableCarSpeed _carSpeed;
      [SerializeField, NotNull] UpgradableCarJumpHeight _carJumpHeight;
      [SerializeField, NotNull] UpgradablePickaxe _pickaxe;
      [SerializeField, NotNull] UpgradableAxe _axe;
      [SerializeField, NotNull] UpgradableShovel _shovel;
      [SerializeField, NotNull] UpgradableWaterBucket _waterBucket;
      [SerializeField, NotNull] UpgradableLavaBucket _lavaBucket;
      [SerializeField, NotNull] UpgradableTnt _tnt;
      [SerializeField, NotNull] UpgradableNuke _nuke;
      [SerializeField, NotNull] UpgradableWaterBomb _waterBomb;
      [SerializeField, NotNull] UpgradableLavaBomb _lavaBomb;
      [SerializeField, NotNull] UpgradableGoldenDuck _goldenDuck;
      [SerializeField, NotNull] UpgradableCreatureSpawner _creatureSpawner;
      [SerializeField, NotNull] UpgradableRocket _rocket;
      [SerializeField, NotNull] UpgradableDrill _drill;
      [SerializeField, NotNull] UpgradableSponge _sponge;
      [SerializeField, NotNull] UpgradableTurret _turret;
      [SerializeField, NotNull] UpgradableLaser _laser;
      [SerializeField, NotNull] BlockType _tntBlock, _nukeBlock, _waterBombBlock, _lavaBombBlock, _goldenDuckBlock,
        _creatureSpawnerBlock, _rocketBlock, _drillBlock, _spongeBlock, _turretBlock, _laserBlock;

      public MinecraftUpgradeModels models() => new MinecraftUpgradeModels(
        _backpack, _carSpeed, _carJumpHeight, _pickaxe, _axe, _shovel, _waterBucket, _lavaBucket,
        WithBlockType.a(_tnt, _tntBlock), WithBlockType.a(_nuke, _nukeBlock),
        WithBlockType.a(_waterBomb, _waterBombBlock), WithBlockType.a(_lavaBomb, _lavaBombBlock),
        WithBlockType.a(_goldenDuck, _goldenDuckBlock), WithBlockType.a(_creatureSpawner, _creatureSpawnerBlock),
        WithBlockType.a(_rocket, _rocketBlock), WithBlockType.a(_drill, _drillBlock),
        WithBlockType.a(_sponge, _spongeBlock), WithBlockType.a(_turret, _turretBlock), WithBlockType.a(_laser, _laserBlock)
      );
    }

    [SerializeField, NotNull] BlockGridManagerParameters _gridParameters;
    [SerializeField, NotNull] Upgradables _upgradables;
    [SerializeField, NotNull] BlockActionIndicator _actionIndicator;
    [SerializeField, NotNull] UIClickForwarder _pauseButton;
    [SerializeField, NotNull] MinecraftPausePanelBinding _pausePanel;
    [SerializeField, NotNull] ShopTutorialTrigger _shopTutorial;
    [SerializeField, NotNull] BlockInventoryCarousel _inventory;
    [SerializeField, NotNull] BlockInventorySlot _inventorySlotPrefab;

    /// <summary>Where the player's finger is on the screen, while it is down.</summary>
    Option<Vector2> pointer = F.none<Vector2>();

    public void OnPointerDown(PointerEventData eventData) => pointer = eventData.position.some();
    public void OnDrag(PointerEventData eventData) => pointer = eventData.position.some();
    public void OnPointerUp(PointerEventData eventData) => pointer = F.none<Vector2>();

    public new abstract class Init : StandardPlayUIBase.Init {
      protected Init() : base(climbRateEnabled: false) {}

      /// <summary>What the mining level does once it has loaded.</summary>
      public class LoadingFinishedInit {
        /// <summary>Whether the player's touches mine blocks or place them.</summary>
        public enum InteractionMode : byte { Mining, Placing }

        /// <summary>The player works on a block that can be mined: the block, and how it is mined.</summary>
        public class MiningInteraction {
          public readonly Block block;
          public readonly Mineable mineable;

          public MiningInteraction(Block block, Mineable mineable) {
            this.block = block;
            this.mineable = mineable;
          }

          public override string ToString() =>
            $"{nameof(MiningInteraction)}({nameof(block)}: {block}, {nameof(mineable)}: {mineable})";
        }
      }
    }

    /// <summary>
    /// A mining level: the level's grid starts with the UI's settings; a block held long enough
    /// with its tool (its upgrade sets the speed: 1 is a block a second) leaves the grid and goes
    /// to the inventory. A block that no tool mines, or whose tool the player has not bought,
    /// is not mined.
    /// </summary>
    public class InitMining : Init {
      public readonly BlockGridManager grid;
      public readonly MinecraftUpgradeModels upgradeModels;
      public readonly BlockInventory.Init inventory = new BlockInventory.Init();
      public readonly MinecraftPausePanelBinding.Init pausePanel;

      readonly MinecraftPlayUI backing;
      readonly Camera camera;
      readonly BlockActionIndicator.Init indicator;
      readonly IRxRef<Option<LoadingFinishedInit.MiningInteraction>> interaction =
        RxRef.a(F.none<LoadingFinishedInit.MiningInteraction>());
      /// <summary>The block last touched that could not be mined, so that it is told once a touch.</summary>
      Option<Block> refused = F.none<Block>();
      /// <summary>The inventory's slot of each type that the player holds.</summary>
      readonly Dictionary<BlockType, BlockInventorySlot> slots = new Dictionary<BlockType, BlockInventorySlot>();

      public InitMining(
        MinecraftPlayUI backing, StandardPlayUIParameters parameters, BlockGridManager grid, Camera camera,
        IScreen<ScreensEnum> playScreen, ScreensInitPart.ShopDialog createShopDialog, VirtualCoinsModule.Init coinsModule,
        IRxVal<bool> showNoAdsButton, IObserver<ScreenEvent> eventStream, Option<ITLPIAB> iab
      ) {
        this.backing = backing;
        this.grid = grid;
        this.camera = camera;
        backing.pointer = F.none<Vector2>();
        upgradeModels = backing._upgradables.models();
        grid.init(backing._gridParameters.args(Object.FindObjectsOfType<CreatureSpawner>()));
        indicator = new BlockActionIndicator.Init(backing._actionIndicator, upgradeModels, interaction);
        tracker.track(indicator);

        var shopTutorialFinished = PrefVal.player.boolean("minecraft-shop-tutorial-finished");
        pausePanel = new MinecraftPausePanelBinding.Init(
          backing._pausePanel, upgradeModels, playScreen, createShopDialog, coinsModule, showNoAdsButton, eventStream,
          iab, new ShopTutorialTrigger.ShopTutorialParams(backing._shopTutorial, shopTutorialFinished).some(), grid,
          shopTutorialFinished
        );
        tracker.track(pausePanel);
        pausePanel.purchasedConsumable.subscribe(tracker, consumable => addToInventory(consumable.item.blockType));

        var panel = pausePanel.pausePanelBinding;
        _pauseState.subscribe(tracker, state => backing._pausePanel.gameObject.SetActive(state == PauseState.PAUSED));
        backing._pauseButton.onClick.subscribe(tracker, _ => _pauseState.value = PauseState.PAUSED);
        panel.resume.onClick.subscribe(tracker, _ => _pauseState.value = PauseState.PLAYING);
        panel.home.onClick.subscribe(tracker, _ => { _pauseState.value = PauseState.PLAYING; parameters.goHome(); });
        panel.restart.onClick.subscribe(tracker, _ => { _pauseState.value = PauseState.PLAYING; parameters.restart(); });

        tracker.track(ASync.EveryFrame(backing, () => {
          mine();
          return true;
        }));
      }

      /// <summary>Goes on with the block under the finger, a frame's worth.</summary>
      void mine() {
        var blockOpt = pauseState.value == PauseState.PLAYING && progressState.value == PlayScreen.PlayState.PLAYING
          ? backing.pointer.flatMap(position => grid.getBlock(grid.worldToGridPos(
            camera.ScreenToWorldPoint(new Vector3(position.x, position.y, -camera.transform.position.z))
          )))
          : F.none<Block>();
        if (blockOpt.isNone) {
          refused = F.none<Block>();
          if (interaction.value.isSome) indicator.invokeCompletion(BlockActionIndicator.CompletionState.Cancelled);
          interaction.value = F.none<LoadingFinishedInit.MiningInteraction>();
          return;
        }
        var block = blockOpt.get;
        var mineableOpt = block.blockType.destroyable ? block.blockType.mineable.value : F.none<Mineable>();
        if (mineableOpt.isNone || !MiningTools.has(mineableOpt.get.mineableWith)) {
          if (interaction.value.isSome) indicator.invokeCompletion(BlockActionIndicator.CompletionState.Interrupted);
          interaction.value = F.none<LoadingFinishedInit.MiningInteraction>();
          if (refused.exists(b => b == block)) return;
          refused = block.some();
          if (mineableOpt.isSome) indicator.invokeNoToolIndicator(mineableOpt.get.mineableWith);
          else indicator.invokeCompletion(BlockActionIndicator.CompletionState.Invalid);
          return;
        }
        refused = F.none<Block>();
        var mineable = mineableOpt.get;
        if (!interaction.value.exists(i => i.block == block)) {
          if (interaction.value.isSome) indicator.invokeCompletion(BlockActionIndicator.CompletionState.Interrupted);
          indicator.cancelNoToolIndicator();
          indicator.setPosition(block.transform.position);
          interaction.value = new LoadingFinishedInit.MiningInteraction(block, mineable).some();
        }
        block.damage += Time.deltaTime
          * upgradeModels.getToolsUpgradeModel(mineable.mineableWith).currentLevel.value.data.miningSpeedMultiplier;
        indicator.updatePercentage(new Percentage(block.damage));
        if (block.damage < 1) return;

        // Mined: the block goes to the inventory, and leaves the grid as it is destroyed.
        addToInventory(block.blockType);
        block.onBlockMinedEvent.invoke();
        block.onBlockMinedWhenAddedToInventory.invoke();
        Object.Destroy(block.gameObject);
        interaction.value = F.none<LoadingFinishedInit.MiningInteraction>();
        indicator.invokeCompletion(BlockActionIndicator.CompletionState.Completed);
      }

      /// <summary>One more block of the type, shown in its slot of the inventory.</summary>
      void addToInventory(BlockType type) {
        inventory.add(type);
        if (!slots.TryGetValue(type, out var slot)) {
          slot = slots[type] = backing._inventorySlotPrefab.clone(parent: backing._inventory.transform);
          slot.setBlockType(type);
          backing._inventory.editElements(elements => elements.Add(slot));
        }
        slot.setBlockAmount(inventory.amountOfBlocks(type));
      }
    }
  }
}
