using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>A WWW download that ended with an error.</summary>
  public struct WWWError {
    public readonly WWW www;
    public readonly string error;

    public WWWError(WWW www) {
      this.www = www;
      error = www.error;
    }

    public override string ToString() => $"{nameof(WWWError)}({www.url}: {error})";
  }
}
