using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's PlayerPrefs and static game state are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  static class TestSetup {
    // Each test run keeps its PlayerPrefs and caches in a fresh temp folder.
    [ModuleInitializer]
    internal static void init() {
      var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
    }
  }

  // The program's code and the engine stand-in loaded afresh, as a new start of the program.
  class NewProcess : AssemblyLoadContext, IDisposable {
    public NewProcess() : base("new process", true) { }
    protected override Assembly Load(AssemblyName name) =>
      name.Name == "Start" || name.Name == "Game" || name.Name == "Stubs"
        ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    public void Dispose() => Unload();
  }
}
