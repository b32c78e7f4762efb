using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
  public class StartTests {
    // The game as the host starts it, played through the start's console: the player's two clicks
    // pass the legal gate, and the loader goes on to the main scene.
    [Fact]
    public void thePlayersTwoClicksPassTheLegalGate() {
      var output = StartProgram.run("click buttonRight\nclick buttonLeft\n");
      Assert.Contains("> click buttonLeft", output);
      Assert.True(SceneManager.GetSceneByPath("Assets/Scenes/Main.unity").isLoaded);
      Assert.DoesNotContain("Exception", output);
    }

    static class StartProgram {
      // Runs the start program with the player's input; returns what it wrote.
      public static string run(string input, params string[] args) {
        EngineHost.reset();
        var output = new StringWriter();
        var (stdin, stdout, stderr) = (Console.In, Console.Out, Console.Error);
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Console.SetError(output);
        try { System.Reflection.Assembly.Load("Start").EntryPoint.Invoke(null, new object[] { args }); }
        finally { Console.SetIn(stdin); Console.SetOut(stdout); Console.SetError(stderr); }
        return output.ToString();
      }
    }
  }
}
