using System.Runtime.CompilerServices;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Pony {
  public static class PonySlotExts {
    class DarkColor { public Color color; }

    /// <summary>
    /// The dark colour of each slot in two-colour mode; a slot that goes away takes its entry
    /// with it.
    /// </summary>
    static readonly ConditionalWeakTable<Slot, DarkColor> darkColors =
      new ConditionalWeakTable<Slot, DarkColor>();

    /// <summary>
    /// The light colour becomes the slot's own colour; the dark one is kept beside it.
    /// </summary>
    public static void Set2Colors(this Slot slot, Color dark, Color light) {
      slot.SetColor(light);
      darkColors.GetOrCreateValue(slot).color = dark;
    }
  }
}
