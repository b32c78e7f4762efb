/*
 * Reads the country codes and phone type of the device's telephony service.
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.telephony {
  public class TelephonyManager : Binding {
    public TelephonyManager(AndroidJavaObject java) : base(java) { }

    /// <summary>
    /// Null or empty gives None; otherwise the code is upper-cased, so "lt" becomes "LT".
    /// </summary>
    static Option<string> nonEmpty(string s) => string.IsNullOrEmpty(s) ? Option<string>.None : F.some(s.ToUpperInvariant());

    public Option<string> simCountryIso => nonEmpty(java.Call<string>("getSimCountryIso"));
    public Option<string> networkCountryIso => nonEmpty(java.Call<string>("getNetworkCountryIso"));
    /// <summary>The SIM's country, else the network's.</summary>
    public Option<string> phoneCountryIso {
      get {
        var sim = simCountryIso;
        // With no SIM country, the network's country is asked, which may be None too.
        return sim.isSome ? sim : networkCountryIso;
      }
    }
    public int phoneType => java.Call<int>("getPhoneType");
  }
}
