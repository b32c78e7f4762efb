/*
 * Wraps a network's enable and disable callbacks so that any exception they throw is logged with
 * the network and swallowed, never reaching the caller. setEnabled picks one wrapped action from a
 * bool.
 */
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Exposes functions to enable/disable the SDK handled offerwall.
  /// </summary>
  public class SdkHandledOfferwallFns {
    public readonly AdNetwork network;

    public readonly System.Action enable, disable;

    public SdkHandledOfferwallFns(AdNetwork network, System.Action enable, System.Action disable) {
      this.network = network;

      // The parameters shadow the fields, so enable() here calls the caller's action, not this
      // wrapper.
      this.enable = () => {
        try {
          enable();
        }
        catch (System.Exception e) {
          Log.d.error($"Error while enabling SDK handled offerwall {network}", e);
        }
      };

      this.disable = () => {
        try {
          disable();
        }
        catch (System.Exception e) {
          Log.d.error($"Error while disabling SDK handled offerwall {network}", e);
        }
      };
    }

    public void setEnabled(bool enabled) {
      if (enabled) enable();
      else disable();
    }
  }
}
