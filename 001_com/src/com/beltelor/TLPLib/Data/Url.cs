using System;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A URL, kept apart from other strings.</summary>
  [Serializable]
  public struct Url : IEquatable<Url> {
    [UnityEngine.SerializeField] string _url;

    public Url(string url) { _url = url; }

    public string url => _url;

    public static implicit operator string(Url url) => url._url;

    public static Url operator +(Url a, Url b) => new Url(a._url + b._url);
    /// <summary>The URL with the path part added after a slash.</summary>
    public static Url operator /(Url a, string b) => new Url(a._url.TrimEnd('/') + "/" + b.TrimStart('/'));

    public bool Equals(Url other) => string.Equals(_url, other._url);
    public override bool Equals(object obj) => obj is Url other && Equals(other);
    public override int GetHashCode() => _url != null ? _url.GetHashCode() : 0;

    public override string ToString() => _url;
  }
}
