using System.Collections.Immutable;
using System.Diagnostics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Logger {
  /// <summary>The calls that led to a point in the code, innermost first.</summary>
  public class Backtrace {
    public readonly ImmutableList<BacktraceElem> elements;

    public Backtrace(ImmutableList<BacktraceElem> elements) { this.elements = elements; }

    /// <summary>The calls that led to the caller of this; None if the runtime gives no frames.</summary>
    public static Option<Backtrace> generateFromHere() {
      var frames = new StackTrace(1, true).GetFrames();
      if (frames == null || frames.Length == 0) return F.none<Backtrace>();
      var b = ImmutableList.CreateBuilder<BacktraceElem>();
      foreach (var frame in frames) {
        var method = frame.GetMethod();
        var file = frame.GetFileName();
        b.Add(new BacktraceElem(
          method == null ? "?" : $"{method.DeclaringType?.FullName}.{method.Name}",
          file == null ? F.none<Tpl<string, int>>() : F.some(F.t(file, frame.GetFileLineNumber()))
        ));
      }
      return F.some(new Backtrace(b.ToImmutable()));
    }

    public override string ToString() => string.Join("\n", elements);
  }

  /// <summary>One call of a <see cref="Backtrace"/>: the method and, where known, its file and line.</summary>
  public struct BacktraceElem {
    public readonly string method;
    public readonly Option<Tpl<string, int>> fileAndLine;

    public BacktraceElem(string method, Option<Tpl<string, int>> fileAndLine) {
      this.method = method;
      this.fileAndLine = fileAndLine;
    }

    /// <summary>The element as a line of a Java stack trace, as Android's crash reports have them.</summary>
    public string asAndroid() =>
      $"at {method}({fileAndLine.fold("Unknown Source", fl => $"{fl._1}:{fl._2}")})";

    public override string ToString() =>
      method + fileAndLine.fold("", fl => $" (at {fl._1}:{fl._2})");
  }
}
