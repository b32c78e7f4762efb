/*
 * Implements the native-bridge interface for Windows, where each member throws
 * InvalidOperationException. The provider's platform switch never returns this class, so it is
 * used only where some code builds it directly.
 */
using System;
using Newtonsoft.Json;

namespace Pokkt.Extensions {
    internal class WindowsExtension : INativeExtension {
        /// <summary>
        /// Holds no state, so construction always succeeds and failures come only from member
        /// calls.
        /// </summary>
        public WindowsExtension () {
            // Do nothing!
        }
		
        public void NotifyNative (string operation, string param) {
            throw new InvalidOperationException ("Method not implemented!");
        }
		
        public string GetSdkVersion () {
            throw new InvalidOperationException ("Method not implemented!");
        }

        public bool IsVideoAdCached(string screenName, bool isRewarded)
        {
            throw new InvalidOperationException("Method not implemented!");
        }

        public bool IsInterstitialCached(string screenName, bool isRewarded)
        {
            throw new InvalidOperationException("Method not implemented!");
        }
    }
}
