// Stand-in for OpenIAB (OnePF's in-app billing for Unity): the options it is started with.
using System.Collections.Generic;

namespace OnePF {
  public enum OptionsVerifyMode { VERIFY_EVERYTHING }

  public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

  public class Options {
    public string[] prefferedStoreNames = new string[0];
    public string[] availableStoreNames = new string[0];
    public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    public OptionsVerifyMode verifyMode;
    public SearchStrategy storeSearchStrategy;
  }

  public static class OpenIAB_Android {
    public const string STORE_GOOGLE = "com.google.play";
    public const string STORE_AMAZON = "com.amazon.apps";
  }
}
