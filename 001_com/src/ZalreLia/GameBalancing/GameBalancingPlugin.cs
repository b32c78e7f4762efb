using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ZalreLia.Utilities;
using UnityEngine;

namespace ZalreLia.GameBalancing {
  /// <summary>
  /// Reads the game's balancing variables into PluginsManager. They come from a JSON object of
  /// names and values kept as a text resource, with values for a language under "locales".
  /// </summary>
  public static class GameBalancingPlugin {
    public const string RESOURCE_PATH = "WelvinorGamesData/game_variable_api_files/GameVariables";

    static bool loaded;

    /// <summary>
    /// Loads the variables once (again only with forceReload) and then calls onFetched. Values
    /// for locale replace the common ones of the same name.
    /// </summary>
    public static void Initialize(string locale, bool forceReload, Action onFetched, bool logVariables) {
      if (!loaded || forceReload) {
        var asset = Resources.Load<TextAsset>(RESOURCE_PATH);
        if (asset == null) {
          ZalreLiaLogs.Log($"GameBalancingPlugin.Initialize()->>No variables at Resources/{RESOURCE_PATH}");
        }
        else {
          var json = JObject.Parse(asset.text);
          var values = new Dictionary<string, string>();
          foreach (var p in json.Properties())
            if (p.Name != "locales" && p.Value.Type != JTokenType.Object) values[p.Name] = p.Value.ToString();
          if (json["locales"]?[locale] is JObject localized)
            foreach (var p in localized.Properties()) values[p.Name] = p.Value.ToString();
          PluginsManager.SetVariables(values);
          if (logVariables)
            foreach (var kv in values) ZalreLiaLogs.Log($"GameBalancingPlugin->>{kv.Key} = {kv.Value}");
        }
        loaded = true;
      }
      onFetched?.Invoke();
    }
  }
}
