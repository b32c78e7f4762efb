using System;
using System.IO;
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
}
