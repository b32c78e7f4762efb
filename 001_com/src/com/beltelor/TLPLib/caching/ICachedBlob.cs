/*
 * Defines storage for a single value, with a file-backed version of it. store serializes the value
 * through the given ISerializedRW and writes the bytes, read loads and deserializes them, and
 * clear deletes the file. Errors are caught and returned as a failed Try rather than thrown. read
 * also tells an absent file apart from one that could not be read.
 */
using System;
using System.IO;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.caching {
  /// <summary>A value kept in some storage.</summary>
  public interface ICachedBlob<A> {
    /// <summary>None when nothing is stored; otherwise the stored value, or why it could not be read.</summary>
    Option<Try<A>> read();
    Try<Unit> store(A value);
    Try<Unit> clear();
  }

  /// <summary>A value serialized into a file. A missing file reads as None.</summary>
  public class FileCachedBlob<A> : ICachedBlob<A> {
    readonly ISerializedRW<A> rw;
    readonly PathStr path;
    readonly A defaultValue;

    public FileCachedBlob(ISerializedRW<A> rw, PathStr path, A defaultValue) {
      this.rw = rw;
      this.path = path;
      this.defaultValue = defaultValue;
    }

    public Option<Try<A>> read() {
      // A file that does not exist is reported as None, not as a failure.
      if (!File.Exists(path)) return Option<Try<A>>.None;
      try {
        var bytes = File.ReadAllBytes(path);
        // Deserializes from offset 0. A None result becomes a failed Try whose message names the
        // path.
        var deserialized = rw.deserialize(bytes, 0);
        return F.some(
          deserialized.isSome
            ? new Try<A>(deserialized.__unsafeGetValue.value)
            : new Try<A>(new Exception($"Can't deserialize {path}"))
        );
      }
      catch (Exception e) {
        return F.some(new Try<A>(e));
      }
    }

    public Try<Unit> store(A value) {
      try {
        var dir = Path.GetDirectoryName(path);
        // A bare file name has no directory part, so nothing is created. Otherwise any missing
        // parent folders are made before writing.
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, rw.serialize(value));
        return new Try<Unit>(F.unit);
      }
      catch (Exception e) {
        return new Try<Unit>(e);
      }
    }

    public Try<Unit> clear() {
      try {
        if (File.Exists(path)) File.Delete(path);
        return new Try<Unit>(F.unit);
      }
      catch (Exception e) {
        return new Try<Unit>(e);
      }
    }

    public override string ToString() => $"{nameof(FileCachedBlob)}({path}, default={defaultValue})";
  }

  public static class FileCachedBlob {
    public static ICachedBlob<A> a<A>(ISerializedRW<A> rw, PathStr path, A defaultValue) =>
      new FileCachedBlob<A>(rw, path, defaultValue);
  }
}
