using System.Collections.Generic;

namespace ZalreLia.Utilities {
  /// <summary>
  /// Preferences the plugins keep in the cloud. A game subclass decides how cloud data is merged
  /// into the local one (see ZalreLiaCloudPref).
  /// </summary>
  public abstract class PluginsCloudPref {
    protected static PluginsCloudPref instance;

    /// <summary>Called with the data fetched from the cloud, by key.</summary>
    protected abstract void SyncDataWithCloudPref(Dictionary<string, object> cloudDataDict);

  }
}
