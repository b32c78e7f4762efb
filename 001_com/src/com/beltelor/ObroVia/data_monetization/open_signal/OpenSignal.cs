using System;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.open_signal {
  /// <summary>
  /// Points at the same single stub instance that OpenSignalNoOp holds.
  /// </summary>
  public static class OpenSignal {
    public static readonly IOpenSignal instance =
      OpenSignalNoOp.instance;
  }

  public class OpenSignalNoOp : IOpenSignal {
    OpenSignalNoOp() {}

    public static readonly IOpenSignal instance = new OpenSignalNoOp();

    /// <summary>
    /// Logs the consent flag, so logs show which choice was passed.
    /// </summary>
    public void init(Boolean agreedOnDataMonetization) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(IOpenSignal)}#{nameof(init)}({nameof(agreedOnDataMonetization)}: {agreedOnDataMonetization})");
    }
  }
}
