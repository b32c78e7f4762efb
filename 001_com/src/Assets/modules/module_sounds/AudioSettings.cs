/*
 * Provides two reactive flags backed by player preferences, for sounds and for music, both
 * defaulting to true, and maps an AudioType to the matching flag.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace Assets.modules.module_sounds {
  public static class AudioSettings {
    public static readonly IRxRef<bool> soundsEnabled =
      PrefVal.player.boolean("sounds-enabled", true);
    public static readonly IRxRef<bool> musicEnabled =
      PrefVal.player.boolean("music-enabled", true);

    public static IRxVal<bool> audioEnabled(AudioType type) {
      switch (type) {
        case AudioType.Music: return musicEnabled;
        case AudioType.Sound: return soundsEnabled;
      }
      // This is reached for any AudioType with no case above, so each new enum member needs its
      // own case here.
      throw new Exception($"Unknown enum type: {Enum.GetName(typeof(AudioType), type)}");
    }
  }
}
