/*
 * Identifies a pony item by name and color index, with a "name:colorId" text form. PonySkin uses
 * that form for the saved skin, and PonyUnlockables uses it, after a key, for each item's unlock
 * flag in player preferences. Equality compares both fields, so the same item in another color
 * counts as a different item.
 */
using com.beltelor.TLPLib.Data;
using static Assets.Code.Screens.PonyCustomizeScreen;

namespace Assets.Code.Pony {
  public struct PonyItemData {
    public string name;
    public int colorId;

    public PonyItemData(string name, int colorId) {
      this.name = name;
      this.colorId = colorId;
    }

    public PonyItemData(string serialized) {
      var split = serialized.Split(':');
      name = split[0];
      colorId = int.Parse(split[1]);
    }

    public PonyItemData(ItemWithColor item) {
      name = item.item.name;
      colorId = item.colorData.index;
    }

    public string serialize() {
      return name + ":" + colorId;
    }

    public bool Equals(PonyItemData other) {
      return string.Equals(name, other.name) && colorId == other.colorId;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is PonyItemData && Equals((PonyItemData) obj);
    }

    public override int GetHashCode() {
      unchecked {
        return ((name != null ? name.GetHashCode() : 0)*397) ^ colorId;
      }
    }
  }

  /// <summary>Which pony items the player has unlocked; each is saved under the key and the item.</summary>
  public class PonyUnlockables {
    readonly string prefKey;

    public PonyUnlockables(string prefKey) {
      this.prefKey = prefKey;
    }

    /// <summary>
    /// Example: prefKey "pony" with item ("akis_1", 1) reads and writes the boolean pref
    /// "pony|akis_1:1".
    /// </summary>
    PrefVal<bool> unlockedPref(PonyItemData item) => PrefVal.player.boolean($"{prefKey}|{item.serialize()}");

    public bool isUnlocked(PonyItemData item) => unlockedPref(item).value;

    public void unlock(PonyItemData item) => unlockedPref(item).value = true;
  }
}
