/*
 * Builds binary readers and writers out of small pieces: fixed-size numbers, length-prefixed
 * strings and arrays, tagged options and unions, and records of two to four fields laid end to
 * end. Each one is a Lambda that pairs a write function with a read function. The read function
 * starts at a given index and reports how many bytes it used, so a composite reader adds those
 * counts to find where its next part begins. A failed read gives None instead of an exception:
 * bounds checks return None, and Lambda turns anything thrown while reading into None. Writers
 * join the parts' bytes in the same order the readers take them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A deserialized value and how many bytes it took.</summary>
  public readonly struct DeserializeInfo<A> {
    public readonly A value;
    /// <summary>
    /// Bytes this value took, counted from the start index it was read at; composite readers add it
    /// to the start to find the next part.
    /// </summary>
    public readonly int bytesRead;

    public DeserializeInfo(A value, int bytesRead) {
      this.value = value;
      this.bytesRead = bytesRead;
    }
  }

  public interface ISerializer<in A> {
    byte[] serialize(A a);
  }

  public interface IDeserializer<A> {
    /// <summary>
    /// Reading begins at startIndex, so several values can be read one after another from one
    /// array; bytes outside the value are not looked at.
    /// </summary>
    Option<DeserializeInfo<A>> deserialize(byte[] serialized, int startIndex);
  }

  /// <summary>Turns values into bytes and back.</summary>
  public interface ISerializedRW<A> : ISerializer<A>, IDeserializer<A> {}

  public static class SerializedRW {
    sealed class Lambda<A> : ISerializedRW<A> {
      readonly Fn<A, byte[]> _serialize;
      readonly Fn<byte[], int, Option<DeserializeInfo<A>>> _deserialize;

      public Lambda(Fn<A, byte[]> serialize, Fn<byte[], int, Option<DeserializeInfo<A>>> deserialize) {
        _serialize = serialize;
        _deserialize = deserialize;
      }

      public byte[] serialize(A a) => _serialize(a);

      /// <summary>
      /// Anything the read function throws, such as an index error from BitConverter or an invalid
      /// UTF-8 read, comes back as None. Serialize has no such guard and lets exceptions through.
      /// </summary>
      public Option<DeserializeInfo<A>> deserialize(byte[] serialized, int startIndex) {
        try { return _deserialize(serialized, startIndex); }
        catch (Exception) { return Option<DeserializeInfo<A>>.None; }
      }
    }

    static ISerializedRW<A> lambda<A>(
      Fn<A, byte[]> serialize, Fn<byte[], int, Option<DeserializeInfo<A>>> deserialize
    ) => new Lambda<A>(serialize, deserialize);

    /// <summary>
    /// Reads only when the whole value fits. For example, with 6 bytes, start 3 and size 4: 3 + 4 =
    /// 7 &gt; 6, so the result is None and read is never called.
    /// </summary>
    static Option<DeserializeInfo<A>> fixedSize<A>(byte[] bytes, int startIndex, int size, Fn<byte[], int, A> read) =>
      startIndex + size <= bytes.Length
        ? F.some(new DeserializeInfo<A>(read(bytes, startIndex), size))
        : Option<DeserializeInfo<A>>.None;

    public static readonly ISerializedRW<byte> byte_ = lambda(
      b => new[] { b }, (bytes, start) => fixedSize(bytes, start, 1, (bs, s) => bs[s])
    );

    public static readonly ISerializedRW<bool> boolean = lambda(
      b => new[] { b ? (byte) 1 : (byte) 0 }, (bytes, start) => fixedSize(bytes, start, 1, (bs, s) => bs[s] != 0)
    );

    /// <summary>
    /// BitConverter writes and reads in the machine's byte order, so an int takes 4 bytes and the
    /// same order is used on both sides.
    /// </summary>
    public static readonly ISerializedRW<int> integer = lambda(
      BitConverter.GetBytes, (bytes, start) => fixedSize(bytes, start, 4, BitConverter.ToInt32)
    );

    public static readonly ISerializedRW<uint> uInteger = lambda(
      BitConverter.GetBytes, (bytes, start) => fixedSize(bytes, start, 4, BitConverter.ToUInt32)
    );

    public static readonly ISerializedRW<ushort> uShort = lambda(
      BitConverter.GetBytes, (bytes, start) => fixedSize(bytes, start, 2, BitConverter.ToUInt16)
    );

    /// <summary>
    /// Private; it serves only as the base that dateTime maps over.
    /// </summary>
    static readonly ISerializedRW<long> lng = lambda(
      BitConverter.GetBytes, (bytes, start) => fixedSize(bytes, start, 8, BitConverter.ToInt64)
    );

    /// <summary>
    /// DateTime.ToBinary packs the ticks and the Kind into one long, so a date takes 8 bytes. The
    /// mapper always gives Some, so reading fails only when there are too few bytes.
    /// </summary>
    public static readonly ISerializedRW<DateTime> dateTime = lng.map(l => F.some(DateTime.FromBinary(l)), d => d.ToBinary());

    /// <summary>A length in 4 bytes and the UTF-8 bytes of the string.</summary>
    public static readonly ISerializedRW<string> str = lambda(
      s => concat(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(s)), Encoding.UTF8.GetBytes(s)),
      (bytes, start) => {
        // The 4-byte length must fit before it can be read.
        if (start + 4 > bytes.Length) return Option<DeserializeInfo<string>>.None;
        // The prefix counts UTF-8 bytes, not characters. For example, "é" is written as length 2
        // followed by 2 bytes, 6 bytes in all.
        var length = BitConverter.ToInt32(bytes, start);
        // A negative length, or one that runs past the array, means the bytes are not a string
        // written by this writer.
        if (length < 0 || start + 4 + length > bytes.Length) return Option<DeserializeInfo<string>>.None;
        return F.some(new DeserializeInfo<string>(Encoding.UTF8.GetString(bytes, start + 4, length), 4 + length));
      }
    );

    /// <summary>
    /// First adds up the part lengths to size the result, then copies each part in turn after the
    /// previous one.
    /// </summary>
    static byte[] concat(params byte[][] parts) {
      var length = 0;
      foreach (var part in parts) length += part.Length;
      var result = new byte[length];
      var idx = 0;
      foreach (var part in parts) {
        Buffer.BlockCopy(part, 0, result, idx, part.Length);
        idx += part.Length;
      }
      return result;
    }

    /// <summary>A type with one value takes no bytes.</summary>
    public static ISerializedRW<A> unitType<A>() where A : struct => lambda(
      _ => Array.Empty<byte>(), (bytes, start) => F.some(new DeserializeInfo<A>(default(A), 0))
    );

    /// <summary>
    /// Writing turns the B back into an A and writes that. Reading reads an A and maps it; a None
    /// from mapper fails the whole read. The byte count stays that of the A, since the mapping adds
    /// no bytes.
    /// </summary>
    public static ISerializedRW<B> map<A, B>(this ISerializedRW<A> rw, Fn<A, Option<B>> mapper, Fn<B, A> comapper) =>
      lambda(
        b => rw.serialize(comapper(b)),
        (bytes, start) => rw.deserialize(bytes, start).flatMap(info =>
          mapper(info.value).map(b => new DeserializeInfo<B>(b, info.bytesRead))
        )
      );

    /// <summary>Like map, but a mapper that throws means the bytes could not be read.</summary>
    public static ISerializedRW<B> mapTry<A, B>(this ISerializedRW<A> rw, Fn<A, B> mapper, Fn<B, A> comapper) =>
      rw.map(a => {
        // A mapper that throws is turned into None here, so the outer map reports the read as
        // failed.
        try { return F.some(mapper(a)); }
        catch (Exception) { return Option<B>.None; }
      }, comapper);

    /// <summary>A byte telling whether there is a value, then the value.</summary>
    public static ISerializedRW<Option<A>> opt<A>(this ISerializedRW<A> rw) => lambda(
      opt => opt.isSome ? concat(new byte[] { 1 }, rw.serialize(opt.__unsafeGetValue)) : new byte[] { 0 },
      (bytes, start) => {
        // There must be at least the tag byte.
        if (start >= bytes.Length) return Option<DeserializeInfo<Option<A>>>.None;
        // Tag 0 is None and takes just that one byte. Any other tag means a value follows. For
        // example, Some(5) through integer is the tag and 4 bytes, so bytesRead is 5.
        if (bytes[start] == 0) return F.some(new DeserializeInfo<Option<A>>(Option<A>.None, 1));
        return rw.deserialize(bytes, start + 1).map(info =>
          new DeserializeInfo<Option<A>>(F.some(info.value), info.bytesRead + 1)
        );
      }
    );

    public static ISerializedRW<Either<A, B>> either<A, B>(ISerializedRW<A> aRw, ISerializedRW<B> bRw) => lambda(
      e => e.isLeft
        ? concat(new byte[] { 0 }, aRw.serialize(e.__unsafeGetLeft))
        : concat(new byte[] { 1 }, bRw.serialize(e.__unsafeGetRight)),
      (bytes, start) => {
        // Tag 0 reads a Left. Any other tag reads a Right, so a damaged tag is still read as
        // Right.
        if (start >= bytes.Length) return Option<DeserializeInfo<Either<A, B>>>.None;
        return bytes[start] == 0
          ? aRw.deserialize(bytes, start + 1).map(i => new DeserializeInfo<Either<A, B>>(Either<A, B>.Left(i.value), i.bytesRead + 1))
          : bRw.deserialize(bytes, start + 1).map(i => new DeserializeInfo<Either<A, B>>(Either<A, B>.Right(i.value), i.bytesRead + 1));
      }
    );

    public static ISerializedRW<OneOf<A, B, C>> oneOf<A, B, C>(
      ISerializedRW<A> aRw, ISerializedRW<B> bRw, ISerializedRW<C> cRw
    ) => lambda(
      o => o.fold(
        a => concat(new byte[] { 0 }, aRw.serialize(a)),
        b => concat(new byte[] { 1 }, bRw.serialize(b)),
        c => concat(new byte[] { 2 }, cRw.serialize(c))
      ),
      (bytes, start) => {
        // Unlike either, only the tags 0, 1 and 2 written by the writer are accepted; any other
        // tag is None.
        if (start >= bytes.Length) return Option<DeserializeInfo<OneOf<A, B, C>>>.None;
        switch (bytes[start]) {
          case 0: return aRw.deserialize(bytes, start + 1).map(i => new DeserializeInfo<OneOf<A, B, C>>(new OneOf<A, B, C>(i.value), i.bytesRead + 1));
          case 1: return bRw.deserialize(bytes, start + 1).map(i => new DeserializeInfo<OneOf<A, B, C>>(new OneOf<A, B, C>(i.value), i.bytesRead + 1));
          case 2: return cRw.deserialize(bytes, start + 1).map(i => new DeserializeInfo<OneOf<A, B, C>>(new OneOf<A, B, C>(i.value), i.bytesRead + 1));
          default: return Option<DeserializeInfo<OneOf<A, B, C>>>.None;
        }
      }
    );

    /// <summary>The count in 4 bytes, then the elements.</summary>
    public static ISerializedRW<ImmutableArray<A>> immutableArray<A>(ISerializedRW<A> rw) => lambda(
      arr => {
        // The count comes first, then each element's bytes in array order. For example, [7, 9]
        // through integer takes 4 + 4 + 4 = 12 bytes.
        var parts = new List<byte[]> { BitConverter.GetBytes(arr.Length) };
        foreach (var a in arr) parts.Add(rw.serialize(a));
        return concat(parts.ToArray());
      },
      (bytes, start) => {
        // The count must fit before it can be read.
        if (start + 4 > bytes.Length) return Option<DeserializeInfo<ImmutableArray<A>>>.None;
        var count = BitConverter.ToInt32(bytes, start);
        // A negative count can only come from bytes this writer did not make.
        if (count < 0) return Option<DeserializeInfo<ImmutableArray<A>>>.None;
        // The builder's capacity is exactly count, which lets MoveToImmutable below hand over its
        // storage.
        var builder = ImmutableArray.CreateBuilder<A>(count);
        var read = 4;
        for (var idx = 0; idx < count; idx++) {
          // Each element starts where the previous one ended. read holds the running total,
          // including the 4 count bytes.
          var infoOpt = rw.deserialize(bytes, start + read);
          // If one element fails, the whole array fails; no partial array is returned.
          if (!infoOpt.valueOut(out var info)) return Option<DeserializeInfo<ImmutableArray<A>>>.None;
          builder.Add(info.value);
          read += info.bytesRead;
        }
        return F.some(new DeserializeInfo<ImmutableArray<A>>(builder.MoveToImmutable(), read));
      }
    );

    /// <summary>
    /// Goes through the array form, so a set is written in its enumeration order. When read, any
    /// repeated elements collapse into one.
    /// </summary>
    public static ISerializedRW<ImmutableHashSet<A>> immutableHashSet<A>(this ISerializedRW<A> rw) =>
      immutableArray(rw).map(arr => F.some(arr.ToImmutableHashSet()), set => set.ToImmutableArray());

    /// <summary>
    /// A pair is the first field's bytes followed directly by the second's, with no separator.
    /// </summary>
    public static ISerializedRW<Tpl<A1, A2>> tpl<A1, A2>(ISerializedRW<A1> a1Rw, ISerializedRW<A2> a2Rw) =>
      and(a1Rw, a2Rw, (a1, a2) => F.t(a1, a2), t => t._1, t => t._2);

    public static ISerializedRW<B> and<A1, A2, B>(
      ISerializedRW<A1> a1Rw, ISerializedRW<A2> a2Rw,
      Fn<A1, A2, B> mapper, Fn<B, A1> getA1, Fn<B, A2> getA2
    ) => lambda(
      b => concat(a1Rw.serialize(getA1(b)), a2Rw.serialize(getA2(b))),
      (bytes, start) => {
        // Fields are written back to back with no lengths in between, so each field's reader must
        // find its own end through bytesRead.
        if (!a1Rw.deserialize(bytes, start).valueOut(out var i1)) return Option<DeserializeInfo<B>>.None;
        // The second field starts right after the bytes the first one used.
        if (!a2Rw.deserialize(bytes, start + i1.bytesRead).valueOut(out var i2)) return Option<DeserializeInfo<B>>.None;
        return F.some(new DeserializeInfo<B>(mapper(i1.value, i2.value), i1.bytesRead + i2.bytesRead));
      }
    );

    public static ISerializedRW<B> and<A1, A2, A3, B>(
      ISerializedRW<A1> a1Rw, ISerializedRW<A2> a2Rw, ISerializedRW<A3> a3Rw,
      Fn<A1, A2, A3, B> mapper, Fn<B, A1> getA1, Fn<B, A2> getA2, Fn<B, A3> getA3
    ) => lambda(
      b => concat(a1Rw.serialize(getA1(b)), a2Rw.serialize(getA2(b)), a3Rw.serialize(getA3(b))),
      (bytes, start) => {
        // read is the running offset from start. Each later field is read from start + read and
        // then adds its own bytesRead.
        if (!a1Rw.deserialize(bytes, start).valueOut(out var i1)) return Option<DeserializeInfo<B>>.None;
        var read = i1.bytesRead;
        if (!a2Rw.deserialize(bytes, start + read).valueOut(out var i2)) return Option<DeserializeInfo<B>>.None;
        read += i2.bytesRead;
        if (!a3Rw.deserialize(bytes, start + read).valueOut(out var i3)) return Option<DeserializeInfo<B>>.None;
        read += i3.bytesRead;
        return F.some(new DeserializeInfo<B>(mapper(i1.value, i2.value, i3.value), read));
      }
    );

    public static ISerializedRW<B> and<A1, A2, A3, A4, B>(
      ISerializedRW<A1> a1Rw, ISerializedRW<A2> a2Rw, ISerializedRW<A3> a3Rw, ISerializedRW<A4> a4Rw,
      Fn<A1, A2, A3, A4, B> mapper, Fn<B, A1> getA1, Fn<B, A2> getA2, Fn<B, A3> getA3, Fn<B, A4> getA4
    ) => lambda(
      b => concat(
        a1Rw.serialize(getA1(b)), a2Rw.serialize(getA2(b)), a3Rw.serialize(getA3(b)), a4Rw.serialize(getA4(b))
      ),
      (bytes, start) => {
        // Same layout as the two- and three-field versions, with a fourth field appended.
        if (!a1Rw.deserialize(bytes, start).valueOut(out var i1)) return Option<DeserializeInfo<B>>.None;
        var read = i1.bytesRead;
        if (!a2Rw.deserialize(bytes, start + read).valueOut(out var i2)) return Option<DeserializeInfo<B>>.None;
        read += i2.bytesRead;
        if (!a3Rw.deserialize(bytes, start + read).valueOut(out var i3)) return Option<DeserializeInfo<B>>.None;
        read += i3.bytesRead;
        if (!a4Rw.deserialize(bytes, start + read).valueOut(out var i4)) return Option<DeserializeInfo<B>>.None;
        read += i4.bytesRead;
        return F.some(new DeserializeInfo<B>(mapper(i1.value, i2.value, i3.value, i4.value), read));
      }
    );
  }
}
