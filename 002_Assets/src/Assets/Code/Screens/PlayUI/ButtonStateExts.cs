/*
 * Extension helpers that read PlayUI.ButtonState as booleans, for single values or mapped
 * reactively, and flip it.
 */
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.PlayUI {
  public static class ButtonStateExts {
    public static bool isEnabled (this PlayUI.ButtonState state) { return state == PlayUI.ButtonState.Enabled; }

    public static IRxVal<bool> isEnabled (this IRxVal<PlayUI.ButtonState> state) {
      return state.map (s => { return s.isEnabled(); });
    }

    /// <summary>
    /// True for every state except Disabled, so it differs from isEnabled for any state other than
    /// Enabled or Disabled.
    /// </summary>
    public static bool enabledOrVisuals(this PlayUI.ButtonState state) {
      return state != PlayUI.ButtonState.Disabled;
    }

    /// <summary>
    /// Only Enabled becomes Disabled; every other state, Disabled included, becomes Enabled.
    /// </summary>
    public static PlayUI.ButtonState inverted (this PlayUI.ButtonState state)
    {
      return state == PlayUI.ButtonState.Enabled ? PlayUI.ButtonState.Disabled : PlayUI.ButtonState.Enabled;
    }
  }
}
