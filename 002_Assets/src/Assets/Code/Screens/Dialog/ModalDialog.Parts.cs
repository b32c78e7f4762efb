/*
 * Gives a dialog button's text and type value equality with a hash to match; ButtonAction is the
 * empty base for what a button does.
 */
using System;

namespace Assets.Code.Screens.Dialog {
  public partial class ModalDialog {
    /// <summary>What a dialog button does when clicked, after the dialog closes.</summary>
    public abstract class ButtonAction {}

    public partial struct ButtonCommonData : IEquatable<ButtonCommonData> {
      public ButtonCommonData(string text, ButtonType type) {
        this.text = text;
        this.type = type;
      }

      public override string ToString() =>
        $"{nameof(ButtonCommonData)}(" +
        $"{nameof(text)}: {text}, " +
        $"{nameof(type)}: {type})";

      public bool Equals(ButtonCommonData other) => string.Equals(text, other.text) && type == other.type;
      public override bool Equals(object obj) => obj is ButtonCommonData other && Equals(other);

      public override int GetHashCode() {
        unchecked {
          // Null text hashes as 0; the text hash is multiplied by 397 and xored with the type, and
          // unchecked lets the product wrap.
          return ((text != null ? text.GetHashCode() : 0) * 397) ^ (int) type;
        }
      }
    }
  }
}
