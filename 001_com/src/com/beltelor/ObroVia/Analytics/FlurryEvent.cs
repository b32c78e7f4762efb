/*
 * Generic Flurry event that carries a name and a parameter map supplied at construction, plus
 * helpers for creating parameter maps.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Analytics {
  public class FlurryEvent : IFlurryEvent {
    public readonly IDictionary<string, string> flurryParams;

    public string eventName { get; }
    /// <summary>
    /// Returns the stored map itself rather than a copy, so later changes to that map are seen
    /// through this event.
    /// </summary>
    IDictionary<string, string> IFlurryEvent.flurryParams() { return flurryParams; }
    public static IDictionary<string, string> createEmptyParams() { return new Dictionary<string, string>(); }
    
    public FlurryEvent(string eventName, IDictionary<string, string> flurryParams) {
      this.eventName = eventName;
      this.flurryParams = flurryParams;
    }

    /// <summary>
    /// One dictionary shared by every caller; any write to it would show up for all of them.
    /// </summary>
    public static readonly IDictionary<string, string> emptyParamsDoNotMutate =
      new Dictionary<string, string>();
  }
}
