/*
 * Implements every member of the native-bridge interface for iPhone players by throwing
 * InvalidOperationException, so any call on the instance the provider returns on iOS fails at once
 * instead of returning a value.
 */
using System;

namespace Pokkt.Extensions {
    internal  class IosExtension : INativeExtension {
        public void NotifyNative(string operation, string param) {
            throw new InvalidOperationException ("Method not implemented!");
        }

        public string GetSdkVersion () {
            throw new InvalidOperationException ("Method not implemented!");
        }

        public bool IsVideoAdCached(string screenName, bool isRewarded) {
            throw new InvalidOperationException ("Method not implemented!");
        }

        public bool IsInterstitialCached(string screenName, bool isRewarded) {
            throw new InvalidOperationException ("Method not implemented!");
        }
    }
}
