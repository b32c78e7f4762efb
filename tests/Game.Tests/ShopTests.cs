using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // The shop, no-ads and weapon upgrades, played through the start's console. Each start is a new
  // process, with a store that has sold nothing yet.
  public class ShopTests {
    const string GATE = "click buttonRight", AGREE = "click buttonLeft";

    // A new start of the program, with what these tests read of it.
    class NewProcess : Tests.NewProcess {
      public object call(string type, string method, params object[] args) =>
        LoadFromAssemblyName(new AssemblyName("Stubs")).GetType(type)
          .GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);
    }

    // The player: each command is made from what the screen showed so far, as a player reads it.
    class Player : TextReader {
      readonly StringWriter screen;
      readonly Func<string, string>[] commands;
      int next;
      public Player(StringWriter screen, Func<string, string>[] commands) { this.screen = screen; this.commands = commands; }
      public override string ReadLine() => next < commands.Length ? commands[next++](screen.ToString()) : null;
    }

    static Func<string, string> type(string command) => _ => command;
    // Back to the start screen's settings, from wherever the gate went back to.
    static readonly Func<string, string> toSettings = shown => {
      var last = shown.Substring(shown.LastIndexOf("\nscreen "));
      return last.StartsWith("\nscreen Settings") ? "wait 1"
        : last.Contains("click settingsButton(Clone)") ? "click settingsButton(Clone)" : "click backButton(Clone)";
    };
    // The parental gate's right answer: the button whose label is the product asked for.
    static readonly Func<string, string> answer = shown => {
      var gate = shown.Substring(shown.LastIndexOf("screen Parental Gate"));
      var q = Regex.Match(gate, @"questionText: (\d+) x (\d+)");
      var labels = Regex.Matches(gate, @"text label: (\d+)").Select(m => m.Groups[1].Value).ToList();
      return "click button(Clone)#" + (labels.IndexOf((int.Parse(q.Groups[1].Value) * int.Parse(q.Groups[2].Value)).ToString()) + 1);
    };

    // Runs the start program in the process (with the edition's arguments, if any); gives what it
    // printed after each command.
    static string[] run(NewProcess process, params Func<string, string>[] commands) => run(process, new string[0], commands);

    static string[] run(NewProcess process, string[] args, params Func<string, string>[] commands) {
      var output = new StringWriter();
      var (stdin, stdout) = (Console.In, Console.Out);
      Console.SetIn(new Player(output, commands));
      Console.SetOut(output);
      try { process.LoadFromAssemblyName(new AssemblyName("Start")).EntryPoint.Invoke(null, new object[] { args }); }
      finally { Console.SetIn(stdin); Console.SetOut(stdout); }
      Assert.DoesNotContain("Exception", output.ToString());
      return output.ToString().Split("\n> ").Skip(1).ToArray();
    }

    static void startWith(int coins, int gems) {
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetInt("coins", coins);
      PlayerPrefs.SetInt("premium-currency", gems);
      PlayerPrefs.Save();
    }

    // The shop button opens the shop; a coin pack goes through the parental gate to the store,
    // where nobody pays: the purchase fails and the coins stay as they were.
    [Fact]
    public void aShopPurchaseNobodyPaysFailsAndChangesNothing() {
      startWith(coins: 0, gems: 0);
      using var process = new NewProcess();
      var after = run(process, type(GATE), type(AGREE), type("click shopButton(Clone)"), type("click coins1"), answer);
      Assert.StartsWith("click shopButton(Clone)\nscreen Shop", after[2]);
      Assert.Contains("text price: €0.99", after[2]);
      Assert.Contains("screen Parental Gate", after[3]);
      Assert.Equal(0, process.call("UnityEngine.PlayerPrefs", "GetInt", "coins", 0));
    }

    // The settings' no-ads button opens the no-ads screen; no ads bought there (the test pays the
    // store) is owned, and with the ads off the settings no longer offer it.
    [Fact]
    public void aPaidNoAdsIsOwnedAndTurnsTheAdsOff() {
      startWith(coins: 0, gems: 0);
      using var process = new NewProcess();
      var after = run(process, type(GATE), type(AGREE), type("click settingsButton(Clone)"), type("click noAds"),
        _ => { process.call("OnePF.OpenIAB", "setPurchase", "no_ads"); return "click buyOneItem"; },
        answer, toSettings, toSettings, toSettings);
      Assert.Contains("click noAds", after[2]);
      Assert.Contains("screen No Ads", after[3]);
      Assert.Contains("text oneItemPrice: €1.49", after[3]);
      Assert.Equal(1, process.call("UnityEngine.PlayerPrefs", "GetInt", "purchase|no_ads", 0));
      Assert.Contains("screen Settings", after.Last());
      Assert.DoesNotContain("click noAds", after.Last());
    }

    // The Pony Customize screen's buy-all buys the full game (the test pays the store): everything
    // is unlocked and the button hides.
    [Fact]
    public void thePonysBuyAllPaidBuysTheFullGameAndHides() {
      startWith(coins: 0, gems: 0);
      using var process = new NewProcess();
      var after = run(process, new[] { "pony" }, type(GATE), type(AGREE), type("click b(Clone)"), type("click clickForwarder#2"),
        type("click tractor"), _ => { process.call("OnePF.OpenIAB", "setPurchase", "all_content"); return "click buyAll"; }, answer);
      Assert.Contains("click buyAll", after[4]);
      Assert.Contains("screen Parental Gate", after[5]);
      Assert.Equal(1, process.call("UnityEngine.PlayerPrefs", "GetInt", "purchase|all_content", 0));
      Assert.Contains("screen Pony Customize", after[6]);
      Assert.DoesNotContain("click buyAll", after[6]);
    }

    // The City, bought with coins, is the weapons game's: the first finish with gems leads on to the
    // weapon upgrades, where the first weapon's upgrade button asks for its gem price.
    static readonly Func<string, string>[] TO_WEAPON_UPGRADE = new[] {
      GATE, AGREE, "click b(Clone)", "click collect", "click closeButton", "click clickForwarder#4", "click buyWithCoins",
      "click leftButton", "click buttonPrefab(Clone)", "click playButton", "click click#1", "send Car OnTriggerEnter2D Finish", "click next",
      "click upgradeBtn#1"
    }.Select(type).ToArray();

    // What the screen showed after the command.
    static string at(string[] after, string command) => after.Last(block => block.StartsWith(command + "\n"));

    // With enough gems the upgrade is confirmed: the weapon's level goes up and its price is spent.
    [Fact]
    public void aWeaponUpgradeWithEnoughGemsRaisesItsLevelAndSpendsThem() {
      startWith(coins: 500, gems: 25);
      using var process = new NewProcess();
      var after = run(process, TO_WEAPON_UPGRADE.Append(type("click popupYes")).ToArray());
      Assert.Contains("screen Weapons Upgrade", at(after, "click next"));
      Assert.Contains("text popupPrice: 10", at(after, "click upgradeBtn#1"));
      Assert.Contains("text level: 2", at(after, "click popupYes"));
      Assert.Equal(1, process.call("UnityEngine.PlayerPrefs", "GetInt", "weapon-level|blaster", 0));
      Assert.Equal(15, process.call("UnityEngine.PlayerPrefs", "GetInt", "premium-currency", 0));
    }

    // With too few gems the upgrade is refused: the shop opens on its gems, and nothing is spent.
    [Fact]
    public void aWeaponUpgradeWithTooFewGemsIsRefused() {
      startWith(coins: 500, gems: 5);
      using var process = new NewProcess();
      var after = run(process, TO_WEAPON_UPGRADE);
      Assert.Contains("screen Weapons Upgrade", at(after, "click next"));
      var refused = at(after, "click upgradeBtn#1");
      Assert.Contains("screen Shop", refused);
      Assert.Contains("click gems1", refused);
      Assert.Equal(0, process.call("UnityEngine.PlayerPrefs", "GetInt", "weapon-level|blaster", 0));
      Assert.Equal(5, process.call("UnityEngine.PlayerPrefs", "GetInt", "premium-currency", 0));
    }
  }
}
