using System;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Exposes information and functions to prompt user to see
  /// an offerwall handled by the game.
  /// </summary>
  public class GameHandledOfferwallFns {
    public readonly AdNetwork network;

    // Whether the next offerwall is ready and can be shown to the user.
    public readonly IRxVal<bool> isReady;

    public readonly Action show;

    public GameHandledOfferwallFns(AdNetwork network, IRxVal<bool> isReady, Action show) {
      this.network = network;
      this.isReady = isReady;

      // Calls the captured parameter, not the field, so it does not recurse. Any exception is
      // logged and swallowed rather than reaching the caller.
      this.show = () => {
        try {
          show();
        }
        catch (Exception e) {
          Log.d.error($"Error while showing game handled offerwall {network}", e);
        }
      };
    }
  }
}
