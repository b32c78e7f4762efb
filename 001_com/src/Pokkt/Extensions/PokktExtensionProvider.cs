/*
 * Picks the native-bridge implementation from the running Unity platform: Android gets
 * AndroidExtension, iPhone players get IosExtension, and every other platform, the editor
 * included, logs a warning and gets null.
 */
using System.Security.Policy;
using ZalreLia;
using UnityEngine;

namespace Pokkt.Extensions
{
    public class PokktExtensionProvider
    {
        /// <summary>
        /// Return appropriate instance of INativeExtension based on platform
        /// </summary>
        /// <returns></returns>
        public static INativeExtension GetExtension()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return new AndroidExtension();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return new IosExtension();
            }
            else
            {
                Debug.LogWarning("[UNITY] Performer not implemented for platform: " + Application.platform);
                // Callers have to check for null before calling any bridge method.
                return null;
            }
        }
    }
}
