/*
 * Checks that turning sounds off lasts into the next start while music stays on. The test switches
 * off the shared static soundsEnabled setting and checks audioEnabled for both audio types. It
 * then reads each setting from a fresh load of the Game and Stubs assemblies, so the static
 * settings are built again from the saved prefs. The finally block turns sounds back on because
 * the static state outlives this test.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Assets.modules.module_sounds;
using Xunit;

namespace Game.Tests {
  public class SoundSettingsTests {
    // A second start of the game: its code and the engine stand-in loaded afresh, reading the saved prefs.
    class SecondStart : AssemblyLoadContext {
      readonly string dir = Path.GetDirectoryName(typeof(AudioSettings).Assembly.Location);
      public SecondStart() : base("second start", true) { }
      /// <summary>
      /// Returning null sends every other assembly to the default context, so only Game and Stubs
      /// are loaded anew from this test's folder.
      /// </summary>
      protected override Assembly Load(AssemblyName name) =>
        name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
    }

    static bool enabledAtSecondStart(string field) {
      var ctx = new SecondStart();
      try {
        var type = ctx.LoadFromAssemblyName(new AssemblyName("Game")).GetType(typeof(AudioSettings).FullName);
        var rx = type.GetField(field).GetValue(null);
        // A cast to the test's own setting type would fail, because types from another load
        // context are distinct, so the value property is read by reflection.
        return (bool) rx.GetType().GetProperty("value").GetValue(rx);
      }
      finally { ctx.Unload(); }
    }

    [Fact]
    public void soundsToggledOffStayOffAtTheNextStartAndMusicStaysOn() {
      Assert.True(AudioSettings.audioEnabled(AudioType.Sound).value);
      AudioSettings.soundsEnabled.value = false;
      try {
        Assert.False(AudioSettings.audioEnabled(AudioType.Sound).value);
        Assert.True(AudioSettings.audioEnabled(AudioType.Music).value);
        Assert.False(enabledAtSecondStart(nameof(AudioSettings.soundsEnabled)));
        Assert.True(enabledAtSecondStart(nameof(AudioSettings.musicEnabled)));
      }
      finally { AudioSettings.soundsEnabled.value = true; }
    }
  }
}
