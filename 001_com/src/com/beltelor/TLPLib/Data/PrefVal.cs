/*
 * Keeps values in the engine's PlayerPrefs and exposes each as a reactive reference.
 * PrefValStorage reads the stored value once, when a PrefVal is made, and falls back to the given
 * default. It also hands the PrefVal a write function. Setting value calls that write, which
 * stores and saves, and then updates the RxRef so subscribers see the change. Simple types map
 * straight onto PlayerPrefs ints and strings. Other types go through PrefValRW.custom, which
 * stores the serialized bytes as Base64 text and lets OnDeserializeFailure decide what a failed
 * read does.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A value kept in the engine's PlayerPrefs under a key; setting it writes it there at once.</summary>
  public sealed class PrefVal<A> : IRxRef<A> {
    readonly string key;
    readonly Act<string, A> write;
    readonly RxRef<A> rx;

    public PrefVal(string key, A initial, Act<string, A> write) {
      this.key = key;
      this.write = write;
      rx = new RxRef<A>(initial);
    }

    public A value {
      get => rx.value;
      set {
        // Writing before updating rx means subscribers run only once the new value is stored. If
        // write throws, the held value stays unchanged.
        write(key, value);
        rx.value = value;
      }
    }

    /// <summary>Writes the value to disk now (setting it already keeps it in PlayerPrefs).</summary>
    public void save() => PlayerPrefs.Save();

    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) => rx.subscribe(tracker, onEvent);

    public override string ToString() => $"{nameof(PrefVal<A>)}({key}: {value})";
  }

  public static class PrefVal {
    /// <summary>
    /// Chooses what a stored value that can't be read back leads to: the default with a warning, an
    /// exception, or the default with no log.
    /// </summary>
    public enum OnDeserializeFailure : byte { ReturnDefault, ThrowException, DoNothing }

    /// <summary>Values kept in PlayerPrefs.</summary>
    public static readonly PrefValStorage player = new PrefValStorage();
  }

  public sealed class PrefValStorage {
    static void save() => PlayerPrefs.Save();

    /// <summary>
    /// The default is used only when the key is absent. It is not written to PlayerPrefs until
    /// value is set.
    /// </summary>
    public PrefVal<string> str(string key, string defaultVal) =>
      new PrefVal<string>(key, PlayerPrefs.GetString(key, defaultVal), (k, v) => { PlayerPrefs.SetString(k, v); save(); });

    public PrefVal<int> integer(string key, int defaultVal) =>
      new PrefVal<int>(key, PlayerPrefs.GetInt(key, defaultVal), (k, v) => { PlayerPrefs.SetInt(k, v); save(); });

    /// <summary>
    /// The unchecked casts keep the bit pattern through PlayerPrefs' int store. 4,000,000,000 is
    /// kept as -294,967,296 and read back as 4,000,000,000.
    /// </summary>
    public PrefVal<uint> uinteger(string key, uint defaultVal) =>
      new PrefVal<uint>(key, unchecked((uint) PlayerPrefs.GetInt(key, unchecked((int) defaultVal))), (k, v) => {
        PlayerPrefs.SetInt(k, unchecked((int) v));
        save();
      });

    /// <summary>
    /// Stored as 1 or 0. Any non-zero int read back counts as true.
    /// </summary>
    public PrefVal<bool> boolean(string key, bool defaultVal = false) =>
      new PrefVal<bool>(key, PlayerPrefs.GetInt(key, defaultVal ? 1 : 0) != 0, (k, v) => {
        PlayerPrefs.SetInt(k, v ? 1 : 0);
        save();
      });

    public PrefVal<DateTime> dateTime(string key, DateTime defaultVal) =>
      custom(key, defaultVal, SerializedRW.dateTime);

    /// <summary>
    /// Kept as the plain millisecond int rather than through serializedRW.
    /// </summary>
    public PrefVal<Duration> duration(string key, Duration defaultVal) =>
      new PrefVal<Duration>(key, new Duration(PlayerPrefs.GetInt(key, defaultVal.millis)), (k, v) => {
        PlayerPrefs.SetInt(k, v.millis);
        save();
      });

    /// <summary>
    /// Stored as an array of elements. Duplicates in stored data collapse into one member of the
    /// set.
    /// </summary>
    public PrefVal<ImmutableHashSet<A>> hashSet<A>(string key, ISerializedRW<A> rw) =>
      custom(
        key, ImmutableHashSet<A>.Empty,
        SerializedRW.immutableArray(rw).map(arr => F.some(arr.ToImmutableHashSet()), set => set.ToImmutableArray())
      );

    /// <summary>
    /// Reads once, at creation. Later changes made to PlayerPrefs outside this PrefVal are not
    /// seen.
    /// </summary>
    public PrefVal<A> create<A>(string key, A defaultVal, IPrefValueRW<A> rw) =>
      new PrefVal<A>(key, rw.read(key, defaultVal), rw.write);

    public PrefVal<A> custom<A>(
      string key, A defaultVal, ISerializedRW<A> rw,
      PrefVal.OnDeserializeFailure onDeserializeFailure = PrefVal.OnDeserializeFailure.ReturnDefault
    ) => create(key, defaultVal, PrefValRW.custom(rw, onDeserializeFailure));

    public PrefVal<Option<A>> opt<A>(
      string key, Option<A> defaultVal, ISerializedRW<A> rw,
      PrefVal.OnDeserializeFailure onDeserializeFailure = PrefVal.OnDeserializeFailure.ReturnDefault
    ) => custom(key, defaultVal, SerializedRW.opt(rw), onDeserializeFailure);
  }

  public class SerializationException : Exception {
    public SerializationException(string message) : base(message) {}
  }
}

namespace com.beltelor.TLPLib.Data {
  /// <summary>How a PrefVal reads its value from PlayerPrefs and writes it back.</summary>
  public interface IPrefValueRW<A> {
    A read(string key, A defaultVal);
    void write(string key, A value);
  }

  public static class PrefValRW {
    sealed class Custom<A> : IPrefValueRW<A> {
      readonly ISerializedRW<A> rw;
      readonly PrefVal.OnDeserializeFailure onDeserializeFailure;

      public Custom(ISerializedRW<A> rw, PrefVal.OnDeserializeFailure onDeserializeFailure) {
        this.rw = rw;
        this.onDeserializeFailure = onDeserializeFailure;
      }

      public A read(string key, A defaultVal) {
        // A missing key returns the default with no warning, whatever onDeserializeFailure says.
        if (!PlayerPrefs.HasKey(key)) return defaultVal;
        var stored = PlayerPrefs.GetString(key, "");
        Option<DeserializeInfo<A>> deserialized;
        try { deserialized = rw.deserialize(Convert.FromBase64String(stored), 0); }
        catch (FormatException) { deserialized = Option<DeserializeInfo<A>>.None; }
        if (deserialized.valueOut(out var info)) return info.value;
        switch (onDeserializeFailure) {
          case PrefVal.OnDeserializeFailure.ThrowException:
            throw new SerializationException($"Can't deserialize PrefVal '{key}' from '{stored}'");
          case PrefVal.OnDeserializeFailure.ReturnDefault:
            // Only ReturnDefault logs. DoNothing falls through to the same default silently.
            if (Log.d.isWarn()) Log.d.warn($"Can't deserialize PrefVal '{key}' from '{stored}', using the default.");
            break;
        }
        return defaultVal;
      }

      /// <summary>Kept as the Base64 text of the value's bytes.</summary>
      public void write(string key, A value) {
        // Each write saves to disk at once, like the plain-type writers in PrefValStorage.
        PlayerPrefs.SetString(key, Convert.ToBase64String(rw.serialize(value)));
        PlayerPrefs.Save();
      }
    }

    public static IPrefValueRW<A> custom<A>(
      ISerializedRW<A> rw, PrefVal.OnDeserializeFailure onDeserializeFailure = PrefVal.OnDeserializeFailure.ReturnDefault
    ) => new Custom<A>(rw, onDeserializeFailure);

    public static IPrefValueRW<Option<A>> opt<A>(
      ISerializedRW<A> rw,
      PrefVal.OnDeserializeFailure onDeserializeFailure = PrefVal.OnDeserializeFailure.ReturnDefault
    ) => custom(SerializedRW.opt(rw), onDeserializeFailure);
  }
}
