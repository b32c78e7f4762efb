using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>Why a fetched config could not be turned into its settings (see LORVARELConfigCreator).</summary>
  public interface ApplyError {
  }
}
