// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath and
// written on each change, so a second start sees the first one's values.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  /// <summary>
  /// Values sit with a type tag in a dictionary read lazily from the JSON file, and read again
  /// whenever persistentDataPath changes; a getter meeting a missing key or another tag returns its
  /// default.
  /// </summary>
  public static class PlayerPrefs {
    // key -> [type, value]; type is "i", "f" or "s"
    static Dictionary<string, string[]> prefs;
    static string loadedFrom;

    static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    static Dictionary<string, string[]> all {
      get {
        var f = file;
        if (prefs == null || loadedFrom != f) {
          prefs = File.Exists(f)
            ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(f)) ?? new Dictionary<string, string[]>()
            : new Dictionary<string, string[]>();
          loadedFrom = f;
        }
        return prefs;
      }
    }

    static void set(string key, string type, string value) { all[key] = new[] { type, value }; Save(); }
    static string get(string key, string type) => all.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

    public static void SetString(string key, string value) => set(key, "s", value);
    public static string GetString(string key, string defaultValue) => get(key, "s") ?? defaultValue;
    public static void SetInt(string key, int value) => set(key, "i", value.ToString(CultureInfo.InvariantCulture));
    public static int GetInt(string key, int defaultValue) {
      var v = get(key, "i");
      return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
    }
    public static bool HasKey(string key) => all.ContainsKey(key);
    public static void DeleteKey(string key) { if (all.Remove(key)) Save(); }
    public static void DeleteAll() { all.Clear(); Save(); }
    public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(all));
  }
}
