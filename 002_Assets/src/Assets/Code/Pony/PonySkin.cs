/*
 * Holds the pony's equipped items keyed by name, saves them to player preferences as a '|'-joined
 * list of "name:colorId" entries, and paints them onto a Spine skeleton. readPrefs or
 * resetToDefault fills the dictionary, and setItem and removeItem edit it. apply rebuilds the
 * skeleton and colors item slots from their color tabs. It then clears slots with no matching item
 * and tints all other slots, plus head slots, with the body color. Eye slots left empty are
 * remembered and emptied again after every skeleton update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using Assets.Code.Screens;
using static Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Spine;
using Spine;
using Spine.Unity;

namespace Assets.Code.Pony {
  public class PonySkin {
    const string PREFS_NAME = "pony-skin";
    /// <summary>
    /// Fallback when nothing is saved or the save fails to parse: one item in each of the four
    /// required categories, all with color index 1, plus the body at index 0.
    /// </summary>
    const string DEFAULT_CONFIG = "akis_1:1|plaukai_1:1|uodega_1:1|galva_1:1|kunas:0";

    public const string CATEGORY_ACCESSORY = "accessory";
    public const string CATEGORY_EYE = "akis";
    public const string CATEGORY_HAIR = "plaukai";
    public const string CATEGORY_TAIL = "uodega";
    public const string CATEGORY_WING = "sparnas";
    public const string CATEGORY_HEAD = "galva";
    public const string CATEGORY_STICKER = "lipdukas";
    public const string NAME_BODY = "kunas";

    public static string[] allItemCategories = {
      CATEGORY_ACCESSORY, CATEGORY_EYE, CATEGORY_HAIR, CATEGORY_TAIL, CATEGORY_HEAD, CATEGORY_WING,
      CATEGORY_STICKER
    };

    public static string[] mustContainExactlyOne = {
      CATEGORY_EYE, CATEGORY_HAIR, CATEGORY_TAIL, CATEGORY_HEAD
    };

    public static string[] canContainOneOrZero = {
      CATEGORY_STICKER
    };

    /// <summary>
    /// Categories whose dark and light colors pass through lightenColor before being set on the
    /// slot.
    /// </summary>
    public static string[] lighterColor = { CATEGORY_WING };

    /// <summary>
    /// Keyed by exact item name, so each name appears at most once; colorId indexes colorList.
    /// </summary>
    public Dictionary<string, PonyItemData> activeItems = new Dictionary<string, PonyItemData>();

    private readonly List<Slot> inactiveEyes = new List<Slot>();
    private readonly List<ColorTabData> colorList;

    public PonySkin(List<ColorTabData> colorList) {
      this.colorList = colorList;
    }

    public void savePrefs() {
      var serialized = string.Join("|", activeItems.Values.Select(it => it.serialize()).ToArray());
      PlayerPrefs.SetString(PREFS_NAME, serialized);
      PlayerPrefs.Save();
    }

    public void readPrefs() {
      var data = PlayerPrefs.GetString(PREFS_NAME, DEFAULT_CONFIG);
      try {
        activeItems = parseData(data);
      }
      catch (Exception) {
        // Any parse failure, such as an entry without a colon, a non-numeric color or a repeated
        // name that ToDictionary rejects, falls back to the default skin.
        activeItems = parseData(DEFAULT_CONFIG);
      }
    }

    private Dictionary<string, PonyItemData> parseData(string data) {
      return data.Split('|').Select(item => new PonyItemData(item)).ToDictionary(item => item.name);
    }

    public void setItem(string name, int color) {
      // Removing first makes this a replace, since Dictionary.Add throws on an existing key.
      removeItem(name);
      activeItems.Add(name, new PonyItemData(name, color));
    }

    public void removeItem(string name) {
      if (activeItems.ContainsKey(name)) {
        activeItems.Remove(name);
      }
    }

    public bool containsItem(string name, int color) {
      return activeItems.ContainsKey(name) && activeItems[name].colorId == color;
    }

    /// <summary>
    /// Returns the first listed category that prefixes the name, or "none"; for example "plaukai_3"
    /// gives "plaukai".
    /// </summary>
    public static string getItemCategory(string name) {
      foreach (var category in allItemCategories) {
        if (name.StartsWithFast(category)) {
          return category;
        }
      }
      return "none";
    }

    public void removeWithPrefix(string prefix) {
      foreach (var key in activeItems.Keys.Where(k => k.StartsWithFast(prefix)).ToArray()) {
        removeItem(key);
      }
    }

    public void apply(SkeletonAnimation ponyAnimation) {
      ponyAnimation.gameObject.EnsureComponent<PonySkinHelper>().setAnimation(ponyAnimation);
      // Starts from a fresh skeleton built from the same data, so attachments cleared by an
      // earlier apply are not carried over.
      resetSlots(ponyAnimation);
      var slots = ponyAnimation.Skeleton.Slots;
      var couldBeOverriden = new List<Slot>();
      var itemed = new List<Slot>();
     
      foreach (var slot in slots) {
        var category = slotCategory(slot);
        // A slot whose name before the first underscore is a category counts as an item slot, and
        // every other slot gets the body tint. Head slots go into both lists: fixSlots decides
        // their attachment and fixBodySlots their color.
        if (allItemCategories.Contains(category)) itemed.Add(slot);
        else couldBeOverriden.Add(slot);
        if (isHead(slot.Data.Name)) couldBeOverriden.Add(slot);
      }

      // Removing before adding keeps a single subscription when apply runs again on the same
      // animation.
      ponyAnimation.UpdateComplete -= skeletonUpdate;
      ponyAnimation.UpdateComplete += skeletonUpdate;

      fixSlots(itemed);
      fixBodySlots(couldBeOverriden);
    }

    static string slotCategory(Slot slot) {
      return slot.data.Name.Split('_')[0];
    }

    static void resetSlots(SkeletonAnimation ponyAnimation) {
      ponyAnimation.skeleton = new Skeleton(ponyAnimation.skeleton.data);
    }

    private void skeletonUpdate(ISkeletonAnimation renderer) {
        for (var i = 0; i < inactiveEyes.Count; i++) {
            inactiveEyes[i].Attachment = null;
        }
    }

    static bool isEye(string name) {
      return name.StartsWithFast(CATEGORY_EYE);
    }

    static bool isHead(string name) {
      return name.StartsWithFast(CATEGORY_HEAD);
    }

    static bool isWing(string name) {
        return name.StartsWithFast(CATEGORY_WING);
    }

    /// <summary>
    /// Each item slot is matched against active items by exact name. A match keeps the attachment
    /// and takes the tab's colors and material. Head matches keep the attachment but stop before
    /// coloring, leaving their color to fixBodySlots.
    /// </summary>
    private void fixSlots(List<Slot> slots) {
      for (var q = 0; q < slots.Count; q++) {
        var slot = slots[q];
        var slotSet = false;
        foreach (var it in activeItems.Values) {
          if (it.name == slot.data.Name) {
            slotSet = true;
            if (isHead(it.name)) {
              break;
            }
            try {
              var colorTab = itemColor(it);
              var f = colorTab.colorDark;
              var f2 = colorTab.colorLight;
              if (lighterColor.Contains(slotCategory(slot))) {
                f = lightenColor(f);
                f2 = lightenColor(f2);
              }
              slot.Set2Colors(f, f2);
              slot.attachment.attachmentUpdateMaterial(colorTab.material);
              break;
            }
            catch (Exception) {
              slot.Set2Colors(Color.white, Color.white);
              break;
            }
          }
        }
        
        // No active item has this slot's name, so its attachment is dropped; eye slots are also
        // recorded so skeletonUpdate clears them again after each update.
        if (!slotSet) {
          slot.Attachment = null;
          if (isEye(slot.data.Name)) inactiveEyes.Add(slot);
        }
      }
    }

    ColorTabData itemColor(PonyItemData data) {
      return colorList[data.colorId];
    }

    private void fixBodySlots(List<Slot> slots) {
      var bodyColor1 = Color.white;
      // Defaults when no body entry exists: white for the light color and mid grey for the dark
      // one.
      var bodyColor2 = new Color(0.5f, 0.5f, 0.5f);
      // With a body item, both colors come from its tab and are lightened; the dark one is passed
      // first to Set2Colors, matching the order used in fixSlots.
      activeItems.get(NAME_BODY).each(data => {
        bodyColor1 = lightenColor(itemColor(data).colorLight);
        bodyColor2 = lightenColor(itemColor(data).colorDark);
      });
      for (var q = 0; q < slots.Count; q++) {
        var slot = slots[q];
        slot.Set2Colors(bodyColor2, bodyColor1);
      }
    }

    public Color lightenColor(Color color) {
      return color.RGBToHSV().mult(1f, 0.8f).HSVToRGB();
    }

    public void resetToDefault() {
      activeItems = parseData(DEFAULT_CONFIG);
    }
  }
}
