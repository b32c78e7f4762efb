/*
 * Wraps the set of ad networks passed in, keeping the same HashSet reference, so later edits to
 * that set show through this value.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Extensions;   

namespace com.beltelor.ObroVia.Configuration {
  public struct ForceInitAdNetworks {
    public readonly HashSet<AdNetwork> networks;

    public ForceInitAdNetworks(HashSet<AdNetwork> networks) {
      this.networks = networks;
    }

    public override string ToString() {
      return "ForceInitAdNetworks[" + $"{nameof(this.networks)}: {this.networks.asDebugString(false, false)}" + "]";
    }
  }
}
