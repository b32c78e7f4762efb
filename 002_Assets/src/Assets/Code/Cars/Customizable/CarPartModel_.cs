/*
 * Serializer for a value that is either a set of strings or a boolean. The set is written as a
 * string array and rebuilt into a hash set on read, so duplicates and order are not kept.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Cars.Customizable {
  public static class CarPartModel_ {
    public static readonly ISerializedRW<Either<ImmutableHashSet<string>, bool>> rw =
      SerializedRW.either(
        SerializedRW.immutableArray(SerializedRW.str)
        .map(arr => arr.ToImmutableHashSet().some(), set => set.ToImmutableArray()),
        SerializedRW.boolean
      );
  }
}
