using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // Daily rewards, the lottery, block mining and the mini games' coins, played through the start's
  // console. Each start is a new process: the game's statics (a car part cache, an open dialog)
  // don't outlive it.
  public class RewardsTests {
    const string GATE = "click buttonRight\nclick buttonLeft\n", DAILY = "click b(Clone)\nclick collect\n";

    // A new start of the program, with what these tests read of it.
    class NewProcess : Tests.NewProcess {
      public Type type(string assembly, string name) => LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name);
      // the process's PlayerPrefs, as the game keeps them
      public object prefs(string method, params object[] args) =>
        type("Stubs", "UnityEngine.PlayerPrefs").GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);
    }

    // Runs the start program with the player's input in the process; gives what it printed after
    // each command.
    static string[] run(NewProcess process, string input) {
      var output = new StringWriter();
      var (stdin, stdout) = (Console.In, Console.Out);
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      try { process.LoadFromAssemblyName(new AssemblyName("Start")).EntryPoint.Invoke(null, new object[] { new string[0] }); }
      finally { Console.SetIn(stdin); Console.SetOut(stdout); }
      Assert.DoesNotContain("Exception", output.ToString());
      return output.ToString().Split("\n> ").Skip(1).ToArray();
    }

    // The player's saved state to start from: only these coins.
    static void startWith(int coins) {
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetInt("coins", coins);
      PlayerPrefs.Save();
    }

    // The daily reward comes between the start screen and world select: a click claims its coins,
    // and the same day the play button leads straight on.
    [Fact]
    public void aDailyRewardIsClaimedOnceADay() {
      startWith(0);
      using var process = new NewProcess();
      var after = run(process, GATE + DAILY + "click backButton(Clone)\nclick b(Clone)\n");
      var plays = after.Where(block => block.StartsWith("click b(Clone)")).ToArray();
      Assert.Contains("screen Daily Reward", plays[0]);
      Assert.Contains("screen World Select", plays[1]);
      Assert.Equal(50, process.prefs("GetInt", "coins", 0));
    }

    // The lottery's button on car select opens the box to buy: with too few coins (the daily
    // reward's 50 of the 100 it costs) the player is asked to buy more and nothing is spent; with
    // enough, the box opens on a car that is the player's, for the box's price.
    [Fact]
    public void aLotteryBoxIsBoughtWithEnoughCoinsOnly() {
      const string BUY_BOX = "click clickForwarder#3\nclick prefab(Clone)\nclick buyBoxButton\n";
      startWith(0);
      using (var process = new NewProcess()) {
        var refused = run(process, GATE + DAILY + BUY_BOX + "click rightButton\n");
        Assert.Contains("Not enough coins.", refused[^2]);
        Assert.Contains("screen Buy Box", refused.Last());
        Assert.Equal(50, process.prefs("GetInt", "coins", 0));
        process.prefs("SetInt", "coins", 150);
        process.prefs("Save");
      }
      using (var process = new NewProcess()) {
        var bought = run(process, GATE + "click b(Clone)\n" + BUY_BOX + "click prefab(Clone)\n");
        Assert.Contains("screen Lottery", bought.Last());
        Assert.Equal(50, process.prefs("GetInt", "coins", 0));
        Assert.Equal(1, process.prefs("GetInt", "car-permanent|truck", 0));
      }
    }

    // In the mine's level, the pickaxe bought in the pause panel mines the block held under the
    // finger: the block leaves the grid and the inventory counts it.
    [Fact]
    public void aBlockMinedInAMiningLevelLeavesTheGridAndIsCounted() {
      startWith(300);
      using var process = new NewProcess();
      var after = run(process, GATE + DAILY
        + "click clickForwarder#5\nclick buyWithCoins\nclick leftButton\nclick buttonPrefab(Clone)\nclick playButton\nclick click\n"
        + "click pauseButton#2\nclick clickForwarder#4\nclick upgrade\nclick resume\ndrag MinecraftPlayUI 960 540\n");
      Assert.DoesNotContain("blockCountText", after[^2]);
      Assert.Contains("text blockCountText: 1", after.Last());
      var gridType = process.type("Game", "Code.Blocks.BlockGridManager");
      var grid = process.type("Stubs", "UnityEngine.Object").GetMethod("FindObjectOfType").MakeGenericMethod(gridType).Invoke(null, null);
      var data = gridType.GetProperty("data").GetValue(grid);
      Assert.Equal(2, ((System.Collections.IEnumerable) data.GetType().GetProperty("blocksWithPosition").GetValue(data)).Cast<object>().Count());
    }

    // The start screen's mini games: the memory game, its two pairs of cards (card1 and card2 hold
    // one car, card3 and card4 the other) turned over pair by pair, is won for the config's coins;
    // its quit button leads back to the mini games, and the start screen shows the coins.
    const string MEMORY = "click buttonPrefabLarge(Clone)\nclick button#2\n";

    [Fact]
    public void theMemoryGameWonGivesItsCoins() {
      startWith(0);
      using var process = new NewProcess();
      var after = run(process, GATE + MEMORY + "click card1\nclick card2\nclick card3\nclick card4\nclick quitButton\nclick backButton(Clone)\n");
      Assert.Contains("screen Mini Game Memory", after[3]);
      Assert.Contains("screen Mini Games", after[^2]);
      Assert.Contains("text currencyText: 20", after.Last());
      Assert.Equal(20, process.prefs("GetInt", "coins", 0));
    }

    // Two cards of different cars turn back and give nothing; turned back, they are played again.
    [Fact]
    public void aMismatchedPairOfCardsTurnsBackAndGivesNothing() {
      startWith(0);
      using var process = new NewProcess();
      var after = run(process, GATE + MEMORY + "click card1\nclick card3\nclick card1\nclick card2\nclick card3\nclick card4\n");
      Assert.DoesNotContain("text amount", after[5]);
      Assert.Contains("text amount", after.Last());
      Assert.Equal(20, process.prefs("GetInt", "coins", 0));
    }
  }
}
