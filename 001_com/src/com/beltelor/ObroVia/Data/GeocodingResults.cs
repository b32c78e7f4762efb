/*
 * Three small value types for a country code: the plain result and two wrappers that mark whether
 * the device or the config server found it. The wrappers keep the two sources from being mixed up
 * by the type checker, while equality, hashing and ToString all go through the inner country code.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Data {
  /// <summary>The country a geocoding lookup found, as its ISO country code.</summary>
  public struct GeocodeResult : IEquatable<GeocodeResult> {
    public readonly string countryCode;

    public GeocodeResult(string countryCode) { this.countryCode = countryCode; }

    /// <summary>
    /// Reading wraps every stored string in Some, so no cached string is rejected here.
    /// </summary>
    public static readonly ISerializedRW<GeocodeResult> serializedRW =
      SerializedRW.str.map(s => F.some(new GeocodeResult(s)), g => g.countryCode);

    public bool Equals(GeocodeResult other) => string.Equals(countryCode, other.countryCode);
    public override bool Equals(object obj) => obj is GeocodeResult && Equals((GeocodeResult) obj);
    /// <summary>
    /// A null country code hashes as 0, matching string.Equals, which treats two nulls as equal.
    /// </summary>
    public override int GetHashCode() => countryCode != null ? countryCode.GetHashCode() : 0;
    public override string ToString() => $"{nameof(GeocodeResult)}({countryCode})";
  }

  /// <summary>Where the device itself says it is (SIM, network or last known location).</summary>
  public struct DeviceGeocodingResult : IEquatable<DeviceGeocodingResult> {
    public readonly GeocodeResult result;

    public DeviceGeocodingResult(GeocodeResult result) { this.result = result; }

    public bool Equals(DeviceGeocodingResult other) => result.Equals(other.result);
    public override bool Equals(object obj) => obj is DeviceGeocodingResult && Equals((DeviceGeocodingResult) obj);
    public override int GetHashCode() => result.GetHashCode();
    public override string ToString() => $"{nameof(DeviceGeocodingResult)}({result.countryCode})";
  }

  /// <summary>Where the config server placed the device's IP address.</summary>
  public struct ServerIPGeocodingResult : IEquatable<ServerIPGeocodingResult> {
    /// <summary>
    /// Holds the same type as DeviceGeocodingResult; only the wrapper type says the server produced
    /// it.
    /// </summary>
    public readonly GeocodeResult result;

    public ServerIPGeocodingResult(GeocodeResult result) { this.result = result; }

    public bool Equals(ServerIPGeocodingResult other) => result.Equals(other.result);
    public override bool Equals(object obj) => obj is ServerIPGeocodingResult && Equals((ServerIPGeocodingResult) obj);
    public override int GetHashCode() => result.GetHashCode();
    public override string ToString() => $"{nameof(ServerIPGeocodingResult)}({result.countryCode})";
  }
}
