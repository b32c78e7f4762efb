/*
 * Maps exact lowercase config strings to a Mode for Inneractive interstitial skipping, falling
 * back to Default with a logged error.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
  public static class InneractiveInterstitialSkip {
    public enum Mode {
      Default,
      MinTime,
      Immediately,
      Disabled,
    }

    public static Mode parse(string s) {
      switch (s) {
        case "default": return Mode.Default;
        case "min-time": return Mode.MinTime;
        case "immediately": return Mode.Immediately;
        case "disabled": return Mode.Disabled;
        // Also reached by null or by differently cased text such as "Default"; it logs for example
        // "x could not be parsed to Mode at InneractiveInterstitialSkip. Setting to Default".
        default:
          Log.d.error(
            string.Format("{0} could not be parsed to {1} at {2}. ", s, nameof(Mode), nameof(InneractiveInterstitialSkip))
            + string.Format("Setting to {0}", nameof(Mode.Default)), null
          );
          return Mode.Default;
      }
    }
  }
}
