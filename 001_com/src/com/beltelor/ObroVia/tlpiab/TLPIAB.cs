/*
 * Chooses the in-app purchase backend. Outside the Unity editor, present init data builds a
 * TLPIABOpenIAB.Initial and absent data returns the shared FakeTLPIAB instance; inside the editor
 * an EditorTLPIAB is always built. InitData holds per-platform settings as an Either of iOS or
 * Android data.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.tlpiab {
  public static class TLPIAB {
    public struct InitData {
      public readonly Either<IOSInitData, AndroidInitData> os;
      public InitData(Either<IOSInitData, AndroidInitData> os) {
        this.os = os;
      }
    }
    
    public struct IOSInitData { public static readonly IOSInitData instance = new IOSInitData(); }
    public struct AndroidInitData {
      public readonly Option<string> publicKey;
      public AndroidInitData(Option<string> publicKey) { this.publicKey = publicKey; }
    }

    public static ITLPIAB create(
      LORVARELAnalytics analytics, Option<InitData> opts, ImmutableArray<IAP> iaps, Option<SweetPricingInitialized> sweetPricing,
      IAP.Store store
    ) {
      bool isRealDevice = !UnityEngine.Application.isEditor;
      if (isRealDevice) {
        // fold's first argument is the None result, so a device with opts = None gets
        // FakeTLPIAB.instance.
        return opts.fold<ITLPIAB>(
          FakeTLPIAB.instance, 
          data => new TLPIABOpenIAB.Initial(analytics, data, iaps, sweetPricing, store)
        );
      }
      else {
        // The editor path ignores analytics, opts and iaps.
        return new EditorTLPIAB(store, sweetPricing);
      }
    }
  }
}
