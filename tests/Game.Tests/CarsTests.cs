/*
 * Plays the game's Start program from a script of console commands and checks what it printed, the
 * coins it saved and the engine objects it left. Each test instance points
 * UNITY_PERSISTENT_DATA_PATH at a new folder under the saved path, and Dispose puts the variable
 * back. play can load Start into a NewProcess load context, which has its own statics. Coins are
 * read from that context's PlayerPrefs before it is unloaded. GATE and FARM are command prefixes
 * that the tests extend.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Screens;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // The cars, the Pony edition and the settings, played from the start's console by a player of
  // their own (a data folder of their own).
  public class CarsTests : IDisposable {
    /// <summary>
    /// FARM runs GATE first, then ends on clickForwarder#3, the point after which the tests read
    /// the car's parts.
    /// </summary>
    const string GATE = "click buttonRight\nclick buttonLeft\n", FARM = GATE + "click b(Clone)\nclick collect\nclick clickForwarder#3\n";
    readonly string saved = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");

    public CarsTests() {
      // Needs the variable to be set, since Path.Combine rejects a null path.
      var dir = Path.Combine(saved, "player-" + Guid.NewGuid().ToString("N"));
      Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
    }

    public void Dispose() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saved);

    // the player's coins when the last new process ended
    static int coins;

    // Runs the start program with the player's input, in this process or as a new one; returns
    // what it wrote. The config server it starts is stopped after.
    static string play(string input, bool newProcess = false, params string[] args) {
      // A run in the test's own context shares statics with the last run, so engine state and the
      // current screen are cleared first.
      EngineHost.reset();
      LORVARELSettings.currentScreen = Option<string>.None;
      var output = new StringWriter();
      var (stdin, stdout, stderr) = (Console.In, Console.Out, Console.Error);
      var urlBase = ConfigServer.start(Path.Combine(AppContext.BaseDirectory, "configs"));
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", urlBase);
      // Commands are read line by line; once they run out, StringReader gives null.
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      // Errors go to the same writer, so they appear in order among the screen output.
      Console.SetError(output);
      var process = newProcess ? new NewProcess() : null;
      try {
        // In the test's context Start shares the test's statics, which lets the pony test inspect
        // its objects afterwards; a new context gets fresh copies.
        var start = process == null ? Assembly.Load("Start") : process.LoadFromAssemblyName(new AssemblyName("Start"));
        start.EntryPoint.Invoke(null, new object[] { args });
      }
      finally {
        Console.SetIn(stdin); Console.SetOut(stdout); Console.SetError(stderr);
        if (process != null) {
          // The new context has its own copy of PlayerPrefs, so it is found by name in that
          // context's Stubs assembly; typeof(PlayerPrefs) here would read the test context's
          // values.
          var prefs = process.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType(typeof(PlayerPrefs).FullName);
          coins = (int) prefs.GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { "coins", 0 });
          process.Unload();
        }
        ConfigServer.stop(urlBase);
        // Cleared rather than restored; the next run sets it again.
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", null);
      }
      return output.ToString();
    }

    // the daily reward collected on the way, the first time in a day
    static int reward(string output) => int.Parse("0" + Regex.Match(output, @"dayAmount: (\d+)").Groups[1].Value);

    // what the screen showed after the command, up to the next one
    static string after(string output, string command) {
      // Adding 2 skips "> ". For output "> click a\nok\n> click b" and command "click a", shown
      // starts at "click a".
      var shown = output.Substring(output.IndexOf("> " + command) + 2);
      // Adding "\n> " lets the last command's text end too; the example gives "click a\nok".
      return shown.Substring(0, (shown + "\n> ").IndexOf("\n> "));
    }

    [Fact]
    public void aCarBoughtWithCoinsIsUnlockedAndCanBeChosen_withTooFewCoinsItStaysLocked() {
      PlayerPrefs.SetInt("coins", 0);
      var poor = play(FARM + "click buyWithCoins\n", newProcess: true);
      Assert.Contains("Not enough coins.", after(poor, "click buyWithCoins"));
      // With 0 coins the purchase fails, so the saved coins are only the daily reward collected on
      // the way.
      Assert.Equal(reward(poor), coins);

      PlayerPrefs.SetInt("coins", 250);
      var output = play(FARM + "click buyWithCoins\nclick leftButton\nclick tapToUnlock\nclick buttonPrefab(Clone)#2\n", newProcess: true);
      var price = int.Parse(Regex.Match(output, @"spend (\d+) coins to unlock this car").Groups[1].Value);
      // The price is read from the output. With a reward of 20 and a price of 200, the coins would
      // be 250 + 20 − 200 = 70.
      Assert.Equal(250 + reward(output) - price, coins);
      var chosen = after(output, "click buttonPrefab(Clone)#2");
      Assert.Contains("screen Car Select Customization", chosen);
      Assert.Contains("text part: truck body", chosen);
      Assert.DoesNotContain("buttonPrefab(Clone)#2", after(poor, "click buyWithCoins"));
    }

    [Fact]
    public void aPartBoughtAndFittedIsStillOnTheCarAtTheNextStart() {
      PlayerPrefs.SetInt("coins", 100);
      // The part costs 60 (checked below), so 40 coins plus the reward remain.
      var first = play(FARM + "click buttonPrefab(Clone)\nclick click#6\nclick backButton(Clone)\n", newProcess: true);
      Assert.DoesNotContain("part: top hat", after(first, "click clickForwarder#3"));
      Assert.Contains("text price: 60", after(first, "click buttonPrefab(Clone)"));
      Assert.Equal(100 + reward(first) - 60, coins);

      // A second new context with the same data folder must still show the part, so the purchase
      // was saved to disk.
      var next = play(FARM, newProcess: true);
      Assert.Contains("text part: top hat", after(next, "click clickForwarder#3"));
    }

    [Fact]
    public void thePonyEditionStartsThePonysColoursChangeWhenItIsDressedAndItsLevelIsPlayed() {
      // Reads the live PonyCustomizeScreen, which only exists because these runs stay in the
      // test's context.
      Color body() {
        var slot = UnityEngine.Object.FindObjectOfType<PonyCustomizeScreen>().ponyAnimation.Skeleton.FindSlot("kunas");
        return new Color(slot.r, slot.g, slot.b);
      }
      var pony = GATE + "click b(Clone)\nclick clickForwarder#2\nclick tractor\n";
      Assert.Contains("screen Pony Customize", after(play(pony, false, "pony"), "click tractor"));
      var before = body();
      // Starts over with the same prefix, then dresses the pony; the colour read afterwards must
      // differ.
      play(pony + "click tabButtonPrefab(Clone)#2\nclick itemButtonPrefab(Clone)#2\n", false, "pony");
      Assert.NotEqual(before, body());
      Assert.Contains("screen Play", after(play(pony + "click play\nclick click#1\n", false, "pony"), "click click#1"));
    }

    [Fact]
    public void notificationsTurnedOffInTheSettingsAreNoLongerScheduled() {
      try {
        play(GATE);
        Assert.NotEmpty(LocalNotificationsTests.pending());
        var output = play(GATE + "click settingsButton(Clone)\nclick notificationToggle\n");
        Assert.Contains("notifications off", after(output, "click notificationToggle"));
        Assert.Empty(LocalNotificationsTests.pending());
      }
      finally { Settings.localNotificationsEnabled.value = true; }
    }
  }
}
