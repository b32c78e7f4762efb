/*
 * Wraps a path string in a value type that converts to and from string implicitly. It joins
 * segments so that exactly one '/' sits between them, and two paths are equal only when their text
 * matches exactly.
 */
using System;
using System.IO;

namespace com.beltelor.TLPLib.Filesystem {
  /// <summary>A filesystem path; / joins parts with the platform's separator-agnostic '/'.</summary>
  public struct PathStr : IEquatable<PathStr> {
    public readonly string path;

    public PathStr(string path) { this.path = path; }
    public static PathStr a(string path) => new PathStr(path);

    /// <summary>
    /// Both sides are trimmed of slashes, so "a/" / "/b" gives "a/b"; a null or empty path yields
    /// the part unchanged.
    /// </summary>
    public static PathStr operator /(PathStr p, string part) =>
      new PathStr(string.IsNullOrEmpty(p.path) ? part : p.path.TrimEnd('/', '\\') + "/" + part.TrimStart('/', '\\'));

    public static implicit operator PathStr(string path) => new PathStr(path);
    public static implicit operator string(PathStr p) => p.path;

    public PathStr basename => new PathStr(Path.GetFileName(path));

    public bool Equals(PathStr other) => path == other.path;
    public override bool Equals(object obj) => obj is PathStr other && Equals(other);
    public override int GetHashCode() => path == null ? 0 : path.GetHashCode();

    public override string ToString() => path;
  }
}
