/*
 * Publishes the shared service entry point, bound to the no-op implementation's single instance.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.inlocomedia {
  public static class InlocoMediaDataMonetization {
    public static readonly InlocomediaDataMonetization instance = InlocomediaDataMonetizationNoOp.instance;
  }
}
