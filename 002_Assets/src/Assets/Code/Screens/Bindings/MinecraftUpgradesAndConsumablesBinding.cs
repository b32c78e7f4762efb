/*
 * Builds the pause panel's tools tab from the upgrade models and the coins. Every tool and a fixed
 * list of consumables gets a cloned item binding, and clicking an item sets one shared optional
 * selection. That selection works out both prices, which show or hide the upgrade and buy buttons.
 * Both buttons pay through one helper that checks the saved coins and raises the not-enough-money
 * stream when short. Tool upgrades also feed the shop tutorial, and bought consumables go out
 * through purchasedConsumable for the caller to apply.
 */
using System.Collections.Generic;
using Assets.Code.Blocks;
using Assets.Code.Models;
using Code.Blocks;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.sorting_layer;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The pause panel's tools tab: every tool and consumable as an item to pick, and buttons that
  /// upgrade the picked one or buy one of a picked consumable with coins.
  /// </summary>
  public class MinecraftUpgradesAndConsumablesBinding : MonoBehaviour {
    [SerializeField, NotNull] MinecraftUpgradeBinding _itemPrefab;
    [SerializeField, NotNull] Transform _toolsParent, _consumablesParent;
    [SerializeField, NotNull] UIClickForwarder _upgrade, _buy;
    [SerializeField, NotNull] Text _upgradePrice, _buyPrice;
    [SerializeField, NotNull] SortingLayerReference _itemsLayer;

    public class Init {
      readonly Subject<Consumable> _purchasedConsumable = new Subject<Consumable>();
      readonly Subject<Unit> _notEnoughMoneyForPurchasing = new Subject<Unit>();

      public IObservable<Consumable> purchasedConsumable => _purchasedConsumable;
      /// <summary>Fires when an upgrade or a purchase costs more coins than are saved.</summary>
      public IObservable<Unit> notEnoughMoneyForPurchasing => _notEnoughMoneyForPurchasing;
      public readonly Option<ShopTutorialTrigger.Init> maybeShopTutorialInit;

      public Init(
        MinecraftUpgradesAndConsumablesBinding backing,
        MinecraftUpgradeModels upgradeModels,
        CurrencyModel coinsModel,
        MinecraftColorsSO colors,
        IDisposableTracker tracker,
        Option<ShopTutorialTrigger.ShopTutorialParams> maybeShopTutorialParams,
        BlockGridManager blockGridManager
      ) {
        // The one picked item or none. Each item's highlight is true just when it is the picked
        // item.
        var selected = RxRef.a(F.none<ToolOrConsumable>());
        var sortingLayer = RxVal.cached(backing._itemsLayer);
        // Keeps each item's binding so the tutorial can point at a tool's transform. A duplicate
        // key would overwrite the earlier entry.
        var items = new Dictionary<ToolOrConsumable, MinecraftUpgradeBinding.Init>();

        void addItem(ToolOrConsumable item, Transform parent, bool purchasable) {
          var model = item.upgradeModel;
          var init = new MinecraftUpgradeBinding.Init(
            backing._itemPrefab.clone(parent: parent), model.currentLevel, purchasable,
            selected.map(s => s.exists(item)), colors, model.upgradable, tracker, sortingLayer
          );
          init.onClick.subscribe(tracker, _ => selected.value = F.some(item));
          items[item] = init;
        }

        // Tools get purchasable false and consumables true. The consumables are added in this
        // fixed order.
        foreach (var tool in upgradeModels.tools.a) addItem(tool, backing._toolsParent, purchasable: false);
        var c = upgradeModels.consumables;
        foreach (var consumable in new[] {
          consumableOf(c.tnt), consumableOf(c.nuke), consumableOf(c.waterBomb), consumableOf(c.lavaBomb),
          consumableOf(c.goldenDuck), consumableOf(c.creatureSpawner), consumableOf(c.rocket),
          consumableOf(c.drill), consumableOf(c.sponge), consumableOf(c.turret), consumableOf(c.laser)
        }) addItem(consumable, backing._consumablesParent, purchasable: true);

        // The next level's price; none with nothing picked or at the top level.
        var upgradePrice = selected.flatMap(maybe => maybe.fold(
          () => RxVal.cached(F.none<int>()), item => item.upgradeModel.currentLevel.map(l => l.priceOpt)
        ));
        // The price of one consumable; none unless a consumable is picked.
        var buyPrice = selected.map(maybe => maybe.flatMap(item => item.either.rightValue).map(consumable =>
          consumable.upgradeModel.currentLevel.value.data.purchasable.purchasePrice
        ));
        // With no price the button is hidden and its text keeps the last price shown.
        upgradePrice.subscribe(tracker, p => {
          backing._upgrade.gameObject.SetActive(p.isSome);
          foreach (var price in p) backing._upgradePrice.text = price.ToString();
        });
        buyPrice.subscribe(tracker, p => {
          backing._buy.gameObject.SetActive(p.isSome);
          foreach (var price in p) backing._buyPrice.text = price.ToString();
        });

        var toolBought = new Subject<Unit>();
        // Checks and lowers the saved coins, not the shown ones. With price 100 and 80 coins it
        // pushes to notEnoughMoneyForPurchasing and returns false. With 120 coins it leaves 20 and
        // returns true.
        bool pay(int price) {
          if (coinsModel.savedValue < price) {
            _notEnoughMoneyForPurchasing.push(F.unit);
            return false;
          }
          coinsModel.savedValue -= price;
          return true;
        }
        backing._upgrade.onClick.subscribe(tracker, _ => {
          // These loops over options run once when an item is picked and has a next-level price,
          // and otherwise do nothing. If paying fails, return leaves the handler before the
          // upgrade.
          foreach (var item in selected.value) foreach (var price in upgradePrice.value) {
            if (!pay(price)) return;
            item.upgradeModel.upgrade();
            // A tool that mines is the player's once a level of it is bought.
            foreach (var tool in item.upgradeModel.upgradable.miningTool) MiningTools.addItem(tool);
            // Only a tool, the Left side, counts as the tutorial's purchase.
            if (item.either.isLeft) toolBought.push(F.unit);
          }
        });
        backing._buy.onClick.subscribe(tracker, _ => {
          // Does nothing unless the picked item is a consumable with a price. On success the
          // consumable is only announced, and the caller applies it.
          foreach (var item in selected.value) foreach (var consumable in item.either.rightValue)
            foreach (var price in buyPrice.value) {
              if (pay(price)) _purchasedConsumable.push(consumable);
            }
        });

        // The tutorial teaches the first tool that still has a level to buy.
        var maybeTutorialTool = upgradeModels.tools.a.find(t => t.upgradeModel.currentLevel.value.priceOpt.isSome);
        // There is a tutorial only when its params were given and some tool has a level left to
        // buy. The tool is found once here. canAfford compares the saved coins with that tool's
        // current next price.
        maybeShopTutorialInit = maybeShopTutorialParams.flatMap(parameters => maybeTutorialTool.map(tool => {
          // Gives the tool the key type used by items and by the selection.
          ToolOrConsumable item = tool;
          return new ShopTutorialTrigger.Init(
            parameters, items[item].transform, backing._upgrade.transform,
            coinsModel.savedRx.map(coins => tool.upgradeModel.currentLevel.value.priceOpt.exists(p => coins >= p)),
            selected.map(s => s.exists(item)), toolBought, tracker
          );
        }));
      }

      /// <summary>
      /// Turns a typed consumable upgrade model into the generic one and keeps its block type
      /// through withA.
      /// </summary>
      static Consumable consumableOf<D, DP>(WithBlockType<UpgradeModel<D, DP>> c)
        where D : ConsumableUpgradeDataWithVisual where DP : LevelData<D> =>
        c.withA(c.a.toGeneric(c.a.upgradable.toGeneric<D, DP, ConsumableUpgradeDataWithVisual>()));
    }
  }
}
