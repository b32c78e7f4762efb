// Stand-in for the Pokkt ad SDK: the native bridge types of Pokkt.Extensions that the game's own
// platform extensions implement and hand to the SDK.
using System;

namespace Pokkt.Extensions {
  public interface PokktExtension {}

  public interface INativeExtension : PokktExtension {
    void NotifyNative(string operation, string param);
    string GetSdkVersion();
    bool IsVideoAdCached(string screenName, bool isRewarded);
    bool IsInterstitialCached(string screenName, bool isRewarded);
  }

  /// <summary>
  /// The bridge to Pokkt's Android library, which is not here, so every call throws.
  /// </summary>
  public class AndroidExtension : INativeExtension {
    public void NotifyNative(string operation, string param) => throw notAvailable();
    public string GetSdkVersion() => throw notAvailable();
    public bool IsVideoAdCached(string screenName, bool isRewarded) => throw notAvailable();
    public bool IsInterstitialCached(string screenName, bool isRewarded) => throw notAvailable();

    static Exception notAvailable() =>
      new InvalidOperationException("Pokkt's Android library is not available here.");
  }
}
