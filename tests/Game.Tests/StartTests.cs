using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class StartTests {
    // The game as the host starts it: the start program opens the loader scene and runs frames.
    [Fact]
    public void theLoaderStartsTheGameAndWaitsAtTheLegalGate() {
      EngineHost.reset();
      var output = new StringWriter();
      var console = Console.Out;
      Console.SetOut(output);
      try { StartProgram.run(); }
      finally { Console.SetOut(console); }
      Assert.Contains("the loader waits at the legal gate for the player", output.ToString());
      Assert.DoesNotContain("Exception", output.ToString());
    }

    static class StartProgram {
      public static void run() =>
        System.Reflection.Assembly.Load("Start").EntryPoint.Invoke(null, new object[0]);
    }
  }
}
