/*
 * A scene name wrapped so it is kept apart from other strings, but it converts back to one
 * implicitly. Equality and hash follow the string.
 */
using System;

namespace com.beltelor.TLPLib.Data.scenes {
  /// <summary>The name of a scene, as the engine loads it by.</summary>
  [Serializable]
  public struct SceneName : IEquatable<SceneName> {
    public readonly string name;

    public SceneName(string name) { this.name = name; }

    public static implicit operator string(SceneName s) => s.name;

    /// <summary>
    /// Ordinal string equality. Two default values, both with a null name, are equal.
    /// </summary>
    public bool Equals(SceneName other) => name == other.name;
    public override bool Equals(object obj) => obj is SceneName other && Equals(other);
    /// <summary>
    /// A null name, as in default(SceneName), hashes to 0 instead of throwing.
    /// </summary>
    public override int GetHashCode() => name != null ? name.GetHashCode() : 0;
    public override string ToString() => $"{nameof(SceneName)}({name})";
  }
}
