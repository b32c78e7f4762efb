/*
 * Supplies one shared IFlurryAgent whose logEvent overloads accept an event name, with or without
 * parameters, and do nothing.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android {
  public class NoOpFlurryAgent : IFlurryAgent {
    public static IFlurryAgent instance = new NoOpFlurryAgent();
    private NoOpFlurryAgent() { }

    public void logEvent(string eventName) {
    }

    public void logEvent(string eventName, IEnumerable<KeyValuePair<string, string>> parameters) {
    }
  }
}
