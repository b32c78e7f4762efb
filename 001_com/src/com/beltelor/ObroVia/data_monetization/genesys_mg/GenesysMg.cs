/*
 * Declares a service interface with activate, deactivate and validate calls. The shared static
 * instance is bound to a private implementation whose methods only write debug logs.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.data_monetization.genesys_mg {
  public static class GenesysMg {

    public interface IGenesysMg {
      void activate(string app_token);
      void deactivate();
      void validate();
    }

    class GenesysMgNoOp : IGenesysMg {
      /// <summary>
      /// The token argument is ignored and is not written to the log line.
      /// </summary>
      public void activate(string app_token) {
        if (Log.d.isDebug()) Log.d.debug($"{nameof(GenesysMgNoOp)}#{nameof(activate)}");
      }

      public void deactivate() {
        if (Log.d.isDebug()) Log.d.debug($"{nameof(GenesysMgNoOp)}#{nameof(deactivate)}");
      }

      public void validate() {
        if (Log.d.isDebug()) Log.d.debug($"{nameof(GenesysMgNoOp)}#{nameof(validate)}");
      }
    }

    public static readonly IGenesysMg instance = 
      new GenesysMgNoOp();
  }
}
