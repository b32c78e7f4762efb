using System;
using System.IO;
using System.Linq;
using com.beltelor.TLPLib.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // Daily rewards, the lottery and block mining, played through the start's console.
  public class RewardsTests {
    const string GATE = "click buttonRight\nclick buttonLeft\n";

    // Runs the start program with the player's input; gives what it printed after each command.
    static string[] run(string input) {
      EngineHost.reset();
      var output = new StringWriter();
      var (stdin, stdout) = (Console.In, Console.Out);
      Console.SetIn(new StringReader(input));
      Console.SetOut(output);
      try { System.Reflection.Assembly.Load("Start").EntryPoint.Invoke(null, new object[] { new string[0] }); }
      finally { Console.SetIn(stdin); Console.SetOut(stdout); }
      Assert.DoesNotContain("Exception", output.ToString());
      return output.ToString().Split("\n> ").Skip(1).ToArray();
    }

    static PrefVal<int> coins => PrefVal.player.integer("coins", 0);

    // The daily reward comes between the start screen and world select: a click claims its coins,
    // and the same day the play button leads straight on.
    [Fact]
    public void aDailyRewardIsClaimedOnceADay() {
      PlayerPrefs.DeleteAll();
      var after = run(GATE + "click b(Clone)\nclick collect\nclick closeButton\nclick backButton(Clone)\nclick b(Clone)\n");
      var plays = after.Where(block => block.StartsWith("click b(Clone)")).ToArray();
      Assert.Contains("screen Daily Reward", plays[0]);
      Assert.Contains("screen World Select", plays[1]);
      Assert.Equal(50, coins.value);
    }
  }
}
