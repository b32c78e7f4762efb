/*
 * Binds C# to an Android Java bridge through Unity's AndroidJavaClass and AndroidJavaObject. The
 * static init call returns a Java object that becomes the binding's handle; fetch, the track
 * methods and createProperties all call into that object. Listener gets Java callbacks and passes
 * them on to its assignable error and success actions. Traits and ValueMap wrap a Java key-value
 * object whose handle is passed to init.
 */
namespace com.beltelor.ObroVia.sweet_pricing.bindings.com.beltelor.sweet_pricing {
  using System.Linq;
  using com.sweetpricing.dynamicpricing;
  using global::com.beltelor.TLPLib.Android;
  using global::com.beltelor.TLPLib.Android.Ads;
  using global::com.beltelor.TLPLib.Android.Bindings;
  using JetBrains.Annotations;
  using UnityEngine;
  using android = global::com.beltelor.TLPLib.Android.Bindings.android;

  public class UnityBridge : Binding {
    /// <summary>
    /// In the code shown, this class is used only by the static init call.
    /// </summary>
    static readonly AndroidJavaClass klass = new AndroidJavaClass(
      "com.beltelor.sweet_pricing.UnityBridge"
    );

    public static UnityBridge init(
      android.content.Context context, string apiKey, Traits traits
    ) {
      // The constructor is private, so init is the only way to get an instance, and every instance
      // method works on the object returned here.
      return new UnityBridge(
        Droid.csjo(
          klass, "init", context.java, apiKey, traits.java
        )
      );
    }

    UnityBridge(AndroidJavaObject java) : base(java) { }

    public class Listener : BaseAdListener {
      static readonly AndroidJavaClass klass = new AndroidJavaClass(
        "com.beltelor.sweet_pricing.ISweetPricingListener"
      );
      
      /// <summary>
      /// The callbacks read these through a lambda when they fire, so the actions can be assigned
      /// after construction.
      /// </summary>
      public Act<string> error;
      public Act<AndroidJavaObject> success;

      public Listener() : base(klass) { }
      
      [UsedImplicitly]
      void onError(string e) { invoke(() => error, e); }

      [UsedImplicitly]
      void onSuccess(AndroidJavaObject variant) { invoke(() => success, variant); }
    }
    
    public void fetch(int storeId, Listener listener) { java.Call("fetch", storeId, listener); }

    public void trackViewStore(Variant variant, System.Collections.Generic.IEnumerable<global::com.beltelor.ObroVia.sweet_pricing.Properties> productsList) {
      java.Call(
        "trackViewStore", variant.java, productsList
          .Select(p => createProperties(p.currency, p.sku.sku, p.price.cents * 0.01))
          .ToArray()
      );
    }
    
    public void trackPurchase(string sku, string inappPurchaseData, string inappSignature)
      { java.Call("trackPurchase", sku, inappPurchaseData, inappSignature); }

    /// <summary>
    /// The Java method called is createProperty, in the singular.
    /// </summary>
    public AndroidJavaObject createProperties(string currencyCode, string productId, double price)
      { return java.Call<AndroidJavaObject>("createProperty", currencyCode, productId, price); }
  }
}

namespace com.beltelor.ObroVia.sweet_pricing.bindings.com.sweetpricing.dynamicpricing {
  using global::com.beltelor.TLPLib.Android;
  using global::com.beltelor.TLPLib.Android.Bindings;
  using UnityEngine;

  public class Traits : ValueMap {
    public Traits() : base(new AndroidJavaObject("com.sweetpricing.dynamicpricing.Traits")) { }
  }

  public class ValueMap : Binding {
    public ValueMap(AndroidJavaObject java) : base(java) { }
    public void put(string key, object value) { Droid.cjo(java, "put", key, value); }
  }
}
