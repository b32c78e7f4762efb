/*
 * Holds one Crunchy analytics record: a type string plus query and post parameter lists as
 * immutable key–value arrays. Constructors chain down to the three-argument one, and the
 * dictionary and query-only forms leave the post list empty.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.Analytics {
  public struct CrunchyData {
    public readonly string type;
    public readonly ImmutableArray<KeyValuePair<string, string>> queryParams;
    public readonly ImmutableArray<KeyValuePair<string, string>> postParams;

    /// <summary>
    /// Shared empty list used as the default for either parameter list, so events with no
    /// parameters need not allocate one.
    /// </summary>
    public static readonly ImmutableArray<KeyValuePair<string, string>> emptyParams =
      ImmutableArray<KeyValuePair<string, string>>.Empty;

    public static ImmutableArray<KeyValuePair<string, string>>.Builder newBuilder() { 
      return ImmutableArray.CreateBuilder<KeyValuePair<string, string>>();
    }

    public CrunchyData(
      string type, 
      ImmutableArray<KeyValuePair<string, string>> queryParams,
      ImmutableArray<KeyValuePair<string, string>> postParams
    ) {
      this.type = type;
      this.queryParams = queryParams;
      this.postParams = postParams;
    }
    
    /// <summary>
    /// Dictionary entries become query parameters in whatever order the dictionary enumerates them;
    /// post parameters end up empty through the chained constructor.
    /// </summary>
    public CrunchyData(string type, IDictionary<string, string> dict)
    : this(type, ImmutableArray.CreateRange(dict)) { }

    public CrunchyData(string type, ImmutableArray<KeyValuePair<string, string>> queryParams)
    : this(type, queryParams, emptyParams) { }
  }
}
