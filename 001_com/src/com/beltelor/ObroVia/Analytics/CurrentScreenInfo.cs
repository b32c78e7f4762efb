/*
 * Holds the name of the current screen plus optional extra text about it, and prints both fields
 * for logging.
 */
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public struct CurrentScreenInfo {
    public readonly string name;
    /// <summary>
    /// None when the screen has no extra data to report.
    /// </summary>
    public readonly Option<string> additionalData;

    public CurrentScreenInfo(string name, Option<string> additionalData) {
      this.name = name;
      this.additionalData = additionalData;
    }

    public override string ToString() =>
      $"{nameof(CurrentScreenInfo)}[" +
      $"{nameof(name)}: {name}, " +
      $"{nameof(additionalData)}: {additionalData}" +
      "]";
  }
}
