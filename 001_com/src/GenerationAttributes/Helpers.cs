using System.Collections.Generic;
using System.Text;

namespace GenerationAttributes {
  /// <summary>Functions that the generated members call.</summary>
  public static class Helpers {
    /// <summary>Elements separated by ", " (null prints as "null").</summary>
    public static string enumerableToString<A>(IEnumerable<A> enumerable) {
      if (enumerable == null) return "null";
      var sb = new StringBuilder();
      var first = true;
      foreach (var a in enumerable) {
        if (!first) sb.Append(", ");
        sb.Append(a == null ? "null" : a.ToString());
        first = false;
      }
      return sb.ToString();
    }
  }
}
