/*
 * Points the public static entry at the no-op implementation, whose init and optOut only write
 * debug logs. Its private constructor leaves its own static field as the only instance.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.huq_industries {
  public static class HuqIndustries {
    public static readonly IHuqIndustries instance = HuqIndustriesNoOp.instance;
  }

  class HuqIndustriesNoOp : IHuqIndustries {
    HuqIndustriesNoOp() {}

    public static readonly IHuqIndustries instance = new HuqIndustriesNoOp();

    public void init(string apiKey) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(HuqIndustriesNoOp)}#{nameof(init)}");
    }

    public void optOut() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(HuqIndustriesNoOp)}#{nameof(optOut)}");
    }
  }
}
