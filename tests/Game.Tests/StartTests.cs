using System;
using System.IO;
using Assets.Code.Screens;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class StartTests {
    // The game as the host starts it, played through the start's console: the player's two clicks
    // pass the legal gate, and the game goes on to its start screen, in each edition, with its
    // title shown: no cross-promotion sidebar shows here, whose fade would show it.
    [Theory]
    [InlineData("FKRs")]
    [InlineData("pony")]
    public void thePlayersTwoClicksPassTheLegalGateAndReachTheStartScreen(string edition) {
      var output = StartProgram.run("click buttonRight\nclick buttonLeft\n", edition == "pony" ? new[] { edition } : new string[0]);
      var afterGate = output.Substring(output.IndexOf("> click buttonLeft"));
      Assert.Contains("screen Start", afterGate);
      Assert.Equal(F.some("Start"), LORVARELSettings.currentScreen);
      Assert.Contains(UnityEngine.Object.FindObjectOfType<StartScreen>().GetComponentsInChildren<Text>(), text => text.name == "title");
      Assert.DoesNotContain("Exception", output);
    }

    static class StartProgram {
      // Runs the start program with the player's input; returns what it wrote. The config server
      // it starts is stopped after.
      public static string run(string input, params string[] args) {
        EngineHost.reset();
        LORVARELSettings.currentScreen = Option<string>.None;
        var output = new StringWriter();
        var (stdin, stdout, stderr) = (Console.In, Console.Out, Console.Error);
        var urlBase = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Console.SetError(output);
        try { System.Reflection.Assembly.Load("Start").EntryPoint.Invoke(null, new object[] { args }); }
        finally {
          Console.SetIn(stdin); Console.SetOut(stdout); Console.SetError(stderr);
          var started = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
          if (started != urlBase) ConfigServer.stop(started);
          Environment.SetEnvironmentVariable("UNITY_URL_BASE", urlBase);
        }
        return output.ToString();
      }
    }
  }
}
