using System;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>Which version of a config format the client asks the config server for.</summary>
  public struct CfgVer : IEquatable<CfgVer> {
    public readonly string value;
    public CfgVer(string value) { this.value = value; }

    public bool Equals(CfgVer other) => string.Equals(value, other.value);
    public override bool Equals(object obj) => obj is CfgVer && Equals((CfgVer) obj);
    public override int GetHashCode() => value != null ? value.GetHashCode() : 0;
    public override string ToString() => $"{nameof(CfgVer)}({value})";
  }

  /// <summary>
  /// A revision within a config version; a config whose subversion differs from the client's was
  /// made for another client build.
  /// </summary>
  public struct CfgSubVer : IEquatable<CfgSubVer> {
    public readonly int value;
    public CfgSubVer(int value) { this.value = value; }

    public bool Equals(CfgSubVer other) => value == other.value;
    public override bool Equals(object obj) => obj is CfgSubVer && Equals((CfgSubVer) obj);
    public override int GetHashCode() => value;
    public static bool operator ==(CfgSubVer a, CfgSubVer b) => a.Equals(b);
    public static bool operator !=(CfgSubVer a, CfgSubVer b) => !a.Equals(b);
    public override string ToString() => $"{nameof(CfgSubVer)}({value})";
  }
}
