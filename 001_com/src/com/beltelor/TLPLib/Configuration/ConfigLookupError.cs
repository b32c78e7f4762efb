/*
 * Describes where a config value sits and why reading it failed. ConfigPath builds dotted key
 * paths with bracketed indexes as a lookup descends. Each ConfigLookupError factory records the
 * path and its details as name/value text pairs under one of three kinds. The throwing getters
 * wrap an error in ConfigLookupException, and flatMapTry unwraps it so the same error comes back
 * out.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.TLPLib.Configuration {
  /// <summary>Where in a config a value sits: keys joined by dots, list indexes in brackets.</summary>
  public sealed class ConfigPath {
    public static readonly ConfigPath root = new ConfigPath("");

    public readonly string path;
    public ConfigPath(string path) { this.path = path; }

    /// <summary>
    /// Appending to the empty root adds no leading dot. root["a"] is "a", then ["b"] gives "a.b",
    /// and indexed(2) on that gives "a.b[2]".
    /// </summary>
    public ConfigPath this[string key] => new ConfigPath(path.Length == 0 ? key : path + "." + key);
    public ConfigPath indexed(int index) => new ConfigPath($"{path}[{index}]");

    /// <summary>
    /// The empty root path prints as "&lt;root&gt;", so an error at the top never shows a blank
    /// path.
    /// </summary>
    public override string ToString() => path.Length == 0 ? "<root>" : path;
  }

  /// <summary>Why a value could not be read from a config.</summary>
  public sealed class ConfigLookupError {
    /// <summary>
    /// KEY_NOT_FOUND is the one kind that optGet treats as absence rather than failure.
    /// </summary>
    public enum Kind : byte { KEY_NOT_FOUND, WRONG_TYPE, EXCEPTION }

    public readonly Kind kind;
    /// <summary>
    /// Name/value text pairs. ToString shows them and toLogEntry copies them into the log entry.
    /// </summary>
    public readonly ImmutableArray<Tpl<string, string>> extras;

    public ConfigLookupError(Kind kind, ImmutableArray<Tpl<string, string>> extras) {
      this.kind = kind;
      this.extras = extras;
    }

    public static ConfigLookupError keyNotFound(ConfigPath path) =>
      new ConfigLookupError(Kind.KEY_NOT_FOUND, ImmutableArray.Create(F.t("path", path.ToString())));

    /// <summary>
    /// A null node is reported as the text "null" for both its type and its value, so GetType is
    /// never called on it.
    /// </summary>
    public static ConfigLookupError wrongType(ConfigPath path, Type expected, object node) =>
      new ConfigLookupError(Kind.WRONG_TYPE, ImmutableArray.Create(
        F.t("path", path.ToString()), F.t("expected-type", expected.Name),
        F.t("actual-type", node == null ? "null" : node.GetType().Name), F.t("value", node == null ? "null" : node.ToString())
      ));

    public static ConfigLookupError fromException(ConfigPath path, Exception e) =>
      new ConfigLookupError(Kind.EXCEPTION, ImmutableArray.Create(
        F.t("path", path.ToString()), F.t("exception", e.ToString())
      ));

    /// <summary>
    /// The message ends with the kind, e.g. "bad: WRONG_TYPE". The error's own pairs come first and
    /// the caller's extras follow them.
    /// </summary>
    public LogEntry toLogEntry(string message, params Tpl<string, string>[] extras) =>
      new LogEntry($"{message}: {kind}", extras: this.extras.AddRange(extras));

    public override string ToString() =>
      $"{nameof(ConfigLookupError)}({kind}, {string.Join(", ", extras.Select(t => $"{t._1}={t._2}"))})";
  }

  /// <summary>Thrown by the IConfig getters; <see cref="ConfigExts.flatMapTry{From,A,B}"/> turns it back into an error.</summary>
  public class ConfigLookupException : Exception {
    public readonly ConfigLookupError error;
    /// <summary>
    /// The exception text is the error's ToString, so the kind and every pair appear in the log.
    /// </summary>
    public ConfigLookupException(ConfigLookupError error) : base(error.ToString()) { this.error = error; }
  }
}
