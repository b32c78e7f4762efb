/*
 * Offerwall settings: a weighted list of ad networks from which one can be picked at random. Each
 * entry can be read from config.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct OfferwallsCfg {
    public readonly ImmutableList<OfferwallEntry> entries;

    public OfferwallsCfg(ImmutableList<OfferwallEntry> entries) {
      this.entries = entries;
    }

    /// <summary>
    /// Each read draws again, so two reads may give different networks. A network with weight 2 is
    /// picked about twice as often as one with weight 1; the result is an Option from
    /// randomElementByWeight.
    /// </summary>
    public Option<AdNetwork> randomType {
      get {
        var entry = entries.randomElementByWeight(e => e.weight);
        return entry.map(e => e.type);
      }
    }

    public override string ToString() =>
      $"{nameof(OfferwallsCfg)}[" + $"{nameof(entries)}: {AnyExts.asDebugString(entries)}" + "]";

    public struct OfferwallEntry : IEquatable<OfferwallEntry> {
      public readonly AdNetwork type;
      public readonly float weight;

      public OfferwallEntry(AdNetwork type, float weight) {
        this.type = type;
        this.weight = weight;
      }

      public bool Equals(OfferwallEntry other) =>
        type == other.type && weight.Equals(other.weight);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is OfferwallEntry && Equals((OfferwallEntry) obj);
      }

      /// <summary>
      /// The enum is cast to int, multiplied by 397 and XORed with the weight's hash.
      /// </summary>
      public override int GetHashCode() => ((int) type * 397) ^ weight.GetHashCode();

      public static bool operator ==(OfferwallEntry left, OfferwallEntry right) => left.Equals(right);
      public static bool operator !=(OfferwallEntry left, OfferwallEntry right) => !left.Equals(right);

      public override string ToString() => $"{nameof(OfferwallEntry)}[{type}, {nameof(weight)}: {weight}]";

      /// <summary>
      /// Builds an entry from a config object's "name" key, parsed as an ad network, and its
      /// "weight" key, read as a float.
      /// </summary>
      public static readonly Config.Parser<object, OfferwallEntry> parser =
        Config.configParser.flatMapTry((path, scfg) => new OfferwallEntry(
          scfg.get("name", AdNetwork_.cfgParser),
          scfg.getFloat("weight")
        ));
    }
  }
}
