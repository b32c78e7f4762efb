/*
 * Tracks a non-negative currency amount twice: a stored value kept under a player-prefs key, and a
 * displayed value that can lag behind it until refreshed or set together.
 */
using Assets.Code;
using Assets.Code.Models;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class CurrencyModel {
    protected readonly PrefVal<int> saved;

    public IRxVal<int> savedRx => saved;

    protected readonly IRxRef<int> viewRx;
    public IRxVal<int> rx => viewRx;

    public CurrencyModel(string prefKey) {
      saved = PrefVal.player.integer(prefKey, 0);
      viewRx = RxRef.a(saved.value);
    }

    public int savedValue {
      get { return saved.value; }
      // Negative input clamps to 0, e.g. -5 stores 0.
      set { saved.value = Mathf.Max(value, 0); }
    }

    public int viewValue {
      get { return viewRx.value; }
      set { viewRx.value = Mathf.Max(value, 0); }
    }

    public void refreshViewValue() {
      viewValue = savedValue;
    }

    /// <summary>
    /// The setter writes both the stored and the displayed amount.
    /// </summary>
    public int value {
      get { return savedValue; }
      set {
        savedValue = value;
        viewValue = value;
      }
    }

    /// <summary>
    /// PlayerPrefs.Save flushes every pending preference, not just this currency.
    /// </summary>
    public static void saveOnDisk() {
      PlayerPrefs.Save();
    }
  }
}
