using AdvancedInspector;

namespace com.beltelor.TLPLib.Components.Validation {
  /// <summary>Inspector help for fields that the stores limit.</summary>
  public static class FieldValidations {
    /// <summary>An error when the string is longer than maxLength or, where it must not be, empty; a
    /// help of type None when it is fine.</summary>
    public static HelpItem strHelp(Fn<string> value, int maxLength, bool nonEmpty) {
      var s = value() ?? "";
      if (nonEmpty && s.Length == 0) return new HelpItem(HelpType.Error, "Can't be empty!");
      if (s.Length > maxLength) return new HelpItem(
        HelpType.Error, $"Is {s.Length} characters long, the most allowed is {maxLength}."
      );
      return new HelpItem(HelpType.None, "");
    }
  }
}
