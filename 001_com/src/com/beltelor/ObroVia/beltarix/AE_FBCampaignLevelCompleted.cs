/*
 * Defines analytics events for the Beltarix bridge. BeltarixEvent holds a name and a string
 * parameter map, with value equality. Its FB and TD subclasses only tag which channel an event is
 * for. AE_FBCampaignLevelCompleted builds one event of each kind when a campaign level is
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using GenerationAttributes;

namespace com.beltelor.ObroVia.beltarix {
  public class BeltarixEvent : IBeltarixEvent, INamedAnalyticsEvent, IEquatable<BeltarixEvent> {
    public string eventName { get; }
    public IDictionary<string, string> beltarixParams { get; }

    public BeltarixEvent(string eventName, IDictionary<string, string> beltarixParams) {
      this.eventName = eventName;
      this.beltarixParams = beltarixParams;
    }

    public override string ToString() =>
      $"BeltarixEvent(" +
      $"eventName: {eventName}, " +
      $"beltarixParams: [{Helpers.enumerableToString(beltarixParams)}]" +
      ")";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (eventName != null ? eventName.GetHashCode() : 0);
        // Each field is folded into the running hash with the 397 multiplier; a null field
        // contributes 0.
        hashCode = (hashCode * 397) ^ (beltarixParams != null ? beltarixParams.GetHashCode() : 0);
        return hashCode;
      }
    }

    /// <summary>
    /// A null argument never matches. Otherwise events match by name and by the map's own Equals;
    /// for a plain Dictionary, as built below, that compares the instance and not its entries.
    /// </summary>
    public Boolean Equals(BeltarixEvent other) {
      return ReferenceEquals(null, other) == false &&
             (ReferenceEquals(this, other) ||
              (string.Equals(this.eventName, other.eventName) && this.beltarixParams.Equals(other.beltarixParams)));
    }

    public override Boolean Equals(object obj) {
      return ReferenceEquals(null, obj) == false &&
             (ReferenceEquals(this, obj) || (obj is BeltarixEvent && Equals((BeltarixEvent) obj)));
    }

    /// <summary>
    /// Object.Equals handles null on either side before calling the virtual Equals, so comparing
    /// two null events gives true.
    /// </summary>
    public static Boolean operator ==(BeltarixEvent left, BeltarixEvent right) { return Object.Equals(left, right); }

    public static Boolean operator !=(BeltarixEvent left, BeltarixEvent right) { return !Object.Equals(left, right); }
  }

  public class BeltarixTDEvent : BeltarixEvent, IBeltarixTDEvent {
    public BeltarixTDEvent(string eventName, IDictionary<string, string> beltarixParams) : base(eventName, beltarixParams) {
    }
  }


  public class BeltarixFBEvent : BeltarixEvent, IBeltarixFBEvent {
    public BeltarixFBEvent(string eventName, IDictionary<string, string> beltarixParams) : base(eventName, beltarixParams) {
    }
  }

  public class AE_FBCampaignLevelCompleted : IBeltarixFBEvents, IBeltarixTDEvents, IAnalyticsEvent {
    public ImmutableList<IBeltarixFBEvent> beltarixFbEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_FBCampaignLevelCompleted(int levelNumber) {
      // For levelNumber 3 the name is Campaign_Level_3.
      var eventName = $"Campaign_Level_{levelNumber}";
      var paramDictionary = new Dictionary<string, string>();
      // Both events share this one empty dictionary, so the FB and TD events compare equal: Equals
      // accepts any BeltarixEvent, and the names and the map instance both match.
      this.beltarixFbEvents = ImmutableList.Create((IBeltarixFBEvent) new BeltarixFBEvent(eventName, paramDictionary));
      this.beltarixTdEvents = ImmutableList.Create((IBeltarixTDEvent) new BeltarixTDEvent(eventName, paramDictionary));
    }
  }
}
