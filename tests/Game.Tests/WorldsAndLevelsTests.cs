using System;
using System.IO;
using System.Linq;
using System.Reflection;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  // The first world's first level played from the start's console to its finish or lost, the
  // second world bought with coins and its extra level; the last level done leads to the more-games
  // screen.
  public class WorldsAndLevelsTests : IDisposable {
    // The first day's reward, claimed on the way to world select.
    const int DAILY_COINS = 50;
    const string WORLDS = "click buttonRight\nclick buttonLeft\nclick b(Clone)\nclick collect\nclick closeButton\n",
      FIRST_LEVEL = WORLDS + "click clickForwarder#3\nclick buttonPrefab(Clone)\nclick playButton\nclick click#1\n",
      SECOND_WORLD = WORLDS + "click clickForwarder#4\nclick buyWithCoins\n";

    // The player's saved values that the last run left.
    Fn<string, int> saved;
    Fn<string, bool> has;
    readonly string dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");

    public void Dispose() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);

    // Runs the start program on the player's input as a new start of the program (its code and the
    // engine stand-in loaded afresh), for a new player with these coins; a filled ad for a revive
    // when asked. Returns what it wrote.
    string play(string input, int coins = 0, bool reviveAd = false, params (string key, int value)[] prefs) {
      var process = new NewProcess();
      var stubs = process.LoadFromAssemblyName(new AssemblyName("Stubs"));
      object call(string type, string method, params object[] args) =>
        stubs.GetType(type).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
      Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataPath, "player-" + Guid.NewGuid().ToString("N")));
      call("UnityEngine.PlayerPrefs", "SetInt", "coins", coins);
      foreach (var (key, value) in prefs) call("UnityEngine.PlayerPrefs", "SetInt", key, value);
      // a won level gives coins or, by chance, a car: the chance is the same at each run
      call("UnityEngine.Random", "InitState", 1);
      call("IronSource", "setFill", reviveAd, "revive", 1);
      var urlBase = ConfigServer.start(Path.Combine(AppContext.BaseDirectory, "configs"));
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", urlBase);
      var output = new StringWriter();
      var (stdin, stdout) = (Console.In, Console.Out);
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      try { process.LoadFromAssemblyName(new AssemblyName("Start")).EntryPoint.Invoke(null, new object[] { new string[0] }); }
      finally {
        Console.SetIn(stdin);
        Console.SetOut(stdout);
        ConfigServer.stop(urlBase);
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", null);
        saved = key => (int) call("UnityEngine.PlayerPrefs", "GetInt", key, 0);
        has = key => (bool) call("UnityEngine.PlayerPrefs", "HasKey", key);
      }
      return output.ToString();
    }

    // What the screen showed after the command.
    static string after(string output, string command) {
      var from = output.LastIndexOf("> " + command, StringComparison.Ordinal);
      var to = output.IndexOf("\n> ", from + 1, StringComparison.Ordinal);
      return to < 0 ? output.Substring(from) : output.Substring(from, to - from);
    }

    // A heroes' level is played with its own play UI: the start of a fight opens its hero select.
    [Fact]
    public void aFightInAHeroesLevelOpensTheHeroSelect() {
      var output = play(WORLDS + "click clickForwarder#6\nclick buyWithCoins\nclick leftButton\nclick buttonPrefab(Clone)\n"
        + "click playButton\nclick click\nsend Car OnTriggerEnter2D EventStart\nwait 400\n", coins: 300);
      Assert.Contains("screen Play", after(output, "click click"));
      Assert.Contains("text heroNameText: FOUR ARMS", after(output, "wait 400"));
    }

    [Fact]
    public void aLevelPlayedToItsFinishGivesItsCoinsAndUnlocksTheNextLevel() {
      var output = play(FIRST_LEVEL + "send Car OnTriggerEnter2D Finish\nclick home\n");
      Assert.Contains("screen Play", after(output, "click click#1"));
      var finished = after(output, "send Car");
      Assert.Contains("screen Level Finished", finished);
      var coins = saved("coins") - DAILY_COINS;
      Assert.True(coins > 0);
      Assert.Contains($"text coinAmount: {coins}", finished);
      var levelSelect = after(output, "click home");
      Assert.Contains("screen Level Select", levelSelect);
      Assert.Contains("text label: 2", levelSelect);
      Assert.DoesNotContain("text label: 3", levelSelect);
    }

    // The second world's extra level opens once its levels are done, and gives its own experience.
    [Fact]
    public void anExtraLevelOpensOnceTheWorldIsDoneAndGivesItsExperience() {
      const string EXTRA = WORLDS + "click clickForwarder#4\nclick buttonPrefab(Clone)\nclick playButton\nclick clickZone\n";
      var locked = play(EXTRA, 0, false, ("world-City-unlocked", 1), ("world-City-levels-completed", 2));
      Assert.Contains("screen Level Select", after(locked, "click clickZone"));
      var output = play(EXTRA + "send Car OnTriggerEnter2D Finish\nwait 3000\n", 0, false,
        ("world-City-unlocked", 1), ("world-City-levels-completed", 3));
      Assert.Contains("screen Play", after(output, "click clickZone"));
      Assert.Contains("text experienceText: 50", after(output, "send Car"));
      Assert.Equal(50, saved("current-experience"));
    }

    // A gem collected in a level is the player's premium currency, once, and shows on the finish.
    [Fact]
    public void aGemCollectedInALevelIsKeptOnceAndShowsOnTheFinish() {
      var output = play(WORLDS + "click clickForwarder#4\nclick buttonPrefab(Clone)\nclick playButton\nclick click#1\n"
        + "send Gem collect\nsend Gem collect\nsend Car OnTriggerEnter2D Finish\n", 0, false, ("world-City-unlocked", 1));
      Assert.Contains("text gemsText: 1", after(output, "send Car"));
      Assert.Equal(1, saved("premium-currency"));
    }

    [Fact]
    public void aLostLevelOffersReviveAndRefusedEndsLost() {
      var output = play(FIRST_LEVEL + "send Pit OnTriggerEnter2D body\nclick declineButton\nclick home\n", reviveAd: true);
      var revive = after(output, "send Pit");
      Assert.Contains("screen Play", revive);
      Assert.Contains("click watchAdButton", revive);
      Assert.Contains("screen Level Finished", after(output, "click declineButton"));
      Assert.Equal(DAILY_COINS, saved("coins"));
      Assert.DoesNotContain("text label: 2", after(output, "click home"));
    }

    [Fact]
    public void theLastLevelDoneLeadsToMoreGamesWhichListsTheConfigsAppsAndOpensOnesLink() {
      var output = play(
        FIRST_LEVEL.Replace("click#1", "click#3") + "send Car OnTriggerEnter2D Finish\nclick next\nclick moreAppsButton\nclick click#2\nclick downloadButton\n",
        0, false, ("world-Farm-levels-completed", 2), ("world-City-unlocked", 1), ("world-City-levels-completed", 3),
        ("world-Mine-levels-completed", 1), ("world-Heroes-levels-completed", 1)
      );
      Assert.Contains("screen Finished All Levels", after(output, "click next"));
      var list = after(output, "click moreAppsButton");
      Assert.Contains("screen More Games", list);
      Assert.Contains("text name: Trucks for Kids", list);
      Assert.Contains("text name: Planes for Kids", list);
      Assert.Contains("text gameName: Planes for Kids", after(output, "click click#2"));
      Assert.Contains("Application.OpenURL: http://store.example/apps/details?id=com.example.planes&", after(output, "click downloadButton"));
    }

    [Fact]
    public void aWorldBoughtWithCoinsOpensAndTheCoinsGoDown() {
      var output = play(SECOND_WORLD + "click leftButton\n", coins: 500);
      Assert.Contains("text leftButtonText: Yes", after(output, "click buyWithCoins"));
      Assert.Contains("screen Car Select", after(output, "click leftButton"));
      Assert.Equal(DAILY_COINS + 300, saved("coins"));
      Assert.Equal(1, saved("world-City-unlocked"));
    }

    [Fact]
    public void buyingAWorldWithTooFewCoinsIsRefused() {
      var output = play(SECOND_WORLD, coins: 100 - DAILY_COINS);
      var refused = after(output, "click buyWithCoins");
      Assert.Contains("screen World Unlock", refused);
      // no spending is asked for (with billing, more coins are offered instead)
      Assert.DoesNotContain("coins to buy this world?", refused);
      Assert.Contains("text text: Not enough coins.", refused);
      Assert.Equal(100, saved("coins"));
      Assert.False(has("world-City-unlocked"));
    }
  }
}
