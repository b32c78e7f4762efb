using System;

namespace Pokkt.Extensions
{
    /// <summary>
    /// This class is for handling the unity-native bridge when running in
    /// the unity editor.
    /// </summary>
    internal class EditorExtension : INativeExtension {
        public void NotifyNative(string operation, string param) {
            throw new InvalidOperationException("Method not implemented!");
        }

        public string GetSdkVersion() {
            throw new InvalidOperationException("Method not implemented!");
        }

        public bool IsVideoAdCached(string screenName, bool isRewarded) {
            
            throw new InvalidOperationException ("Method not implemented!");
        }

        public bool IsInterstitialCached(string screenName, bool isRewarded) {
            
            throw new InvalidOperationException ("Method not implemented!");
        }
    }
}
