// The data of daily rewards and block mining, beside the start's own: each day's card shows a tier
// of coins or of boxes; the mining world's level holds, besides a level's car and finish, a row of
// three dirt blocks on the grid, which a pickaxe mines, and the mining play UI, whose pickaxe has
// a level to buy for 50 coins (it mines a block in half a second).
using System.Linq;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Screens.PlayUI;
using Code.Screens.Forwarded;
using Code.Blocks;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

static partial class Program {
  static void rewardsData(DataForGameTypeFKR data, CarSelectScreenBase carSelect) {
    var day = (DailyRewardDayBinding) get(data.currencyModule.dailyRewards.prefab, "dayBindingPrefab");
    day.coinRewardTiers.Add(part(day, "coins").gameObject);
    day.boxesRewardTiers.Add(part(day, "box").gameObject);
    var mine = world("Mine", 1, carSelect, car("digger"));
    EngineHost.registerScene(mine.sceneName, buildMineScene);
    set(data, "_worlds", data.worlds.Append(mine).ToArray());
  }

  static void buildMineScene() {
    buildLevelScene();
    var root = go("Mine");
    root.SetActive(false);
    var dirt = named<BlockType>("Dirt", "_mineable",
      new UnityOptionMineable { value = with(new Mineable(), "_mineableWith", MiningTools.MiningTool.Pickaxe).some() });
    go("BlockGrid", root.transform).AddComponent<BlockGridManager>();
    for (var x = 0; x < 3; x++) {
      var block = go("Dirt" + x, root.transform);
      block.transform.position = BlockGridData.gridToWorldPos(new Point2D(x, 0));
      var sprites = go("sprites", block.transform);
      Filler.fill(with(block.AddComponent<Block>(),
        "_blockType", dirt, "_spritesParent", sprites.transform, "_spriteRenderers", new[] { sprites.AddComponent<SpriteRenderer>() }));
    }
    var speed = with(new MiningSpeedData(), "_miningSpeedMultiplier", 2f);
    var pickaxe = named<UpgradablePickaxe>("Pickaxe", "_initialValue", speed,
      "_levels", new[] { with(new MiningSpeedDataWithPrice(), "_data", speed, "_price", 50) });
    var ui = go("MinecraftPlayUI", root.transform).AddComponent<MinecraftPlayUI>();
    Filler.fill(with(ui, "_upgradables", with(new MinecraftPlayUI.Upgradables(), "_pickaxe", pickaxe)));
    root.SetActive(true);
  }
}
