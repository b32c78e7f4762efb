using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.firebase.analytics {
  /// <summary>
  /// An event that passed Firebase's limits: name and parameter names of at most 40 letters,
  /// digits and underscores starting with a letter, no reserved prefix, at most 25 parameters and
  /// string values of at most 100 characters.
  /// </summary>
  public class FirebaseEvent {
    public const int MAX_NAME_LENGTH = 40, MAX_PARAM_COUNT = 25, MAX_STRING_VALUE_LENGTH = 100;

    /// <summary>
    /// How param shortens a string value over the limit. None and Throw leave it as it is, so
    /// create then rejects the event. KeepEnd and KeepRightSide cut off the start. The other
    /// names cut off the end.
    /// </summary>
    public enum Trim : byte {
      None, Default, KeepEnd,

      Throw = None,
      Yes = Default, RemoveEnd = Default, Long = Default, High = Default, WithQuotes = Default,
      KeepRightSide = KeepEnd
    }

    static readonly Regex validName = new Regex("^[A-Za-z][A-Za-z0-9_]*$");
    static readonly ImmutableArray<string> reservedPrefixes =
      ImmutableArray.Create("firebase_", "google_", "ga_");

    public readonly string name;
    public readonly ImmutableDictionary<string, OneOf<string, long, double>> parameters;

    FirebaseEvent(string name, ImmutableDictionary<string, OneOf<string, long, double>> parameters) {
      this.name = name;
      this.parameters = parameters;
    }

    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();

    public static readonly IDictionary<string, OneOf<string, long, double>> emptyParamsDoNotMutate =
      createEmptyParams();

    public static OneOf<string, long, double> param(string value, Trim trim = Trim.None) =>
      new OneOf<string, long, double>(trimmed(value ?? "", trim));
    public static OneOf<string, long, double> param(long value) => new OneOf<string, long, double>(value);
    public static OneOf<string, long, double> param(double value) => new OneOf<string, long, double>(value);

    static string trimmed(string value, Trim trim) {
      if (value.Length <= MAX_STRING_VALUE_LENGTH) return value;
      switch (trim) {
        case Trim.Default: return value.Substring(0, MAX_STRING_VALUE_LENGTH);
        case Trim.KeepEnd: return value.Substring(value.Length - MAX_STRING_VALUE_LENGTH);
        default: return value;
      }
    }

    /// <summary>Either every rule the event breaks, or the event.</summary>
    public static Either<ImmutableList<string>, FirebaseEvent> create(
      string name, IDictionary<string, OneOf<string, long, double>> parameters
    ) {
      var errors = ImmutableList.CreateBuilder<string>();
      checkName("Event name", name, errors);
      if (parameters.Count > MAX_PARAM_COUNT)
        errors.Add($"Event '{name}' has {parameters.Count} parameters, at most {MAX_PARAM_COUNT} are allowed");
      foreach (var kv in parameters) {
        checkName($"Parameter name of event '{name}'", kv.Key, errors);
        foreach (var s in kv.Value.aValue) {
          if (s.Length > MAX_STRING_VALUE_LENGTH) errors.Add(
            $"Parameter '{kv.Key}' of event '{name}' is {s.Length} characters long, " +
            $"at most {MAX_STRING_VALUE_LENGTH} are allowed: '{s}'"
          );
        }
      }
      if (errors.Count != 0) return (Either<ImmutableList<string>, FirebaseEvent>) errors.ToImmutable();
      return (Either<ImmutableList<string>, FirebaseEvent>)
        new FirebaseEvent(name, parameters.ToImmutableDictionary());
    }

    /// <summary>The same as create.</summary>
    public static Either<ImmutableList<string>, FirebaseEvent> a(
      string name, IDictionary<string, OneOf<string, long, double>> parameters
    ) => create(name, parameters);

    static void checkName(string what, string name, ImmutableList<string>.Builder errors) {
      if (string.IsNullOrEmpty(name)) {
        errors.Add($"{what} is empty");
        return;
      }
      if (name.Length > MAX_NAME_LENGTH)
        errors.Add($"{what} '{name}' is {name.Length} characters long, at most {MAX_NAME_LENGTH} are allowed");
      if (!validName.IsMatch(name))
        errors.Add($"{what} '{name}' must start with a letter and hold only letters, digits and '_'");
      if (reservedPrefixes.Any(name.StartsWith))
        errors.Add($"{what} '{name}' starts with a reserved prefix ({string.Join(", ", reservedPrefixes)})");
    }

    public override string ToString() =>
      $"{nameof(FirebaseEvent)}({name}, " +
      $"[{string.Join(", ", parameters.Select(kv => $"{kv.Key}: {kv.Value}"))}])";
  }
}
