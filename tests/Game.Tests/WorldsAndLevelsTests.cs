using System;
using System.IO;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // The first world's first level played from the start's console to its finish or lost, and the
  // second world bought with coins.
  public class WorldsAndLevelsTests {
    const string GATE = "click buttonRight\nclick buttonLeft\n",
      FIRST_LEVEL = GATE + "click b(Clone)\nclick clickForwarder#3\nclick buttonPrefab(Clone)\nclick click#1\n",
      SECOND_WORLD = GATE + "click b(Clone)\nclick clickForwarder#4\nclick buyWithCoins\n";

    // Runs the start program on the player's input, for a player with these coins whose first
    // world's cars are all open (so a won level gives coins, not a car); a filled ad for a revive
    // when asked. Returns what it wrote.
    static string play(string input, int coins = 0, bool reviveAd = false) {
      EngineHost.reset();
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetInt("coins", coins);
      PlayerPrefs.SetInt("car-permanent|truck", 1);
      IronSource.setFill(reviveAd, "revive", 1);
      LORVARELSettings.currentScreen = Option<string>.None;
      var output = new StringWriter();
      var (stdin, stdout) = (Console.In, Console.Out);
      var urlBase = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      try { System.Reflection.Assembly.Load("Start").EntryPoint.Invoke(null, new object[] { new string[0] }); }
      finally {
        Console.SetIn(stdin);
        Console.SetOut(stdout);
        IronSource.setFill(false);
        var started = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
        if (started != urlBase) ConfigServer.stop(started);
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", urlBase);
      }
      return output.ToString();
    }

    // What the screen showed after the command.
    static string after(string output, string command) {
      var from = output.LastIndexOf("> " + command, StringComparison.Ordinal);
      var to = output.IndexOf("\n> ", from + 1, StringComparison.Ordinal);
      return to < 0 ? output.Substring(from) : output.Substring(from, to - from);
    }

    [Fact]
    public void aLevelPlayedToItsFinishGivesItsCoinsAndUnlocksTheNextLevel() {
      var output = play(FIRST_LEVEL + "send Car OnTriggerEnter2D Finish\nclick home\n");
      Assert.Contains("screen Play", after(output, "click click#1"));
      var finished = after(output, "send Car");
      Assert.Contains("screen Level Finished", finished);
      var coins = PlayerPrefs.GetInt("coins", 0);
      Assert.True(coins > 0);
      Assert.Contains($"text coinAmount: {coins}", finished);
      var levelSelect = after(output, "click home");
      Assert.Contains("screen Level Select", levelSelect);
      Assert.Contains("text label: 2", levelSelect);
      Assert.DoesNotContain("text label: 3", levelSelect);
    }

    [Fact]
    public void aLostLevelOffersReviveAndRefusedEndsLost() {
      var output = play(FIRST_LEVEL + "send Pit OnTriggerEnter2D body\nclick declineButton\nclick home\n", reviveAd: true);
      var revive = after(output, "send Pit");
      Assert.Contains("screen Play", revive);
      Assert.Contains("click watchAdButton", revive);
      Assert.Contains("screen Level Finished", after(output, "click declineButton"));
      Assert.Equal(0, PlayerPrefs.GetInt("coins", 0));
      Assert.DoesNotContain("text label: 2", after(output, "click home"));
    }

    [Fact]
    public void aWorldBoughtWithCoinsOpensAndTheCoinsGoDown() {
      var output = play(SECOND_WORLD + "click leftButton\n", coins: 500);
      Assert.Contains("text leftButtonText: Yes", after(output, "click buyWithCoins"));
      Assert.Contains("screen Car Select", after(output, "click leftButton"));
      Assert.Equal(300, PlayerPrefs.GetInt("coins", 0));
      Assert.Equal(1, PlayerPrefs.GetInt("world-City-unlocked", 0));
    }

    [Fact]
    public void buyingAWorldWithTooFewCoinsIsRefused() {
      var output = play(SECOND_WORLD, coins: 100);
      var refused = after(output, "click buyWithCoins");
      Assert.Contains("screen World Unlock", refused);
      Assert.DoesNotContain("text leftButtonText: Yes", refused);
      Assert.Equal(100, PlayerPrefs.GetInt("coins", 0));
      Assert.False(PlayerPrefs.HasKey("world-City-unlocked"));
    }
  }
}
