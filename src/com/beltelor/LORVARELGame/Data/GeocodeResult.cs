/*
 * Location answer values: ZipCode wraps a zip that may be absent, and GeocodeResult pairs it with
 * a country code and with whether the answer came from the service or the cache. Both types
 * compare and hash by value over every field.
 */
using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Data {
  public struct ZipCode : IEquatable<ZipCode> {
    public readonly Option<string> value;
    public ZipCode(Option<string> value) { this.value = value; }

    public bool Equals(ZipCode other) => value.Equals(other.value);
    public override bool Equals(object obj) => obj is ZipCode && Equals((ZipCode) obj);
    public override int GetHashCode() => value.GetHashCode();
  }

  /// <summary>Where the player is, as the geocode service answered it.</summary>
  public class GeocodeResult : IEquatable<GeocodeResult> {
    public enum Source { Service, Cache }

    public readonly Source source;
    public readonly string countryCode;
    public readonly ZipCode zipCode;

    public GeocodeResult(Source source, string countryCode, ZipCode zipCode) {
      this.source = source;
      this.countryCode = countryCode;
      this.zipCode = zipCode;
    }

    /// <summary>
    /// Source takes part in the comparison, so a cached answer never equals a service answer with
    /// the same country and zip. A null other gives false.
    /// </summary>
    public bool Equals(GeocodeResult other) =>
      !ReferenceEquals(other, null) && source == other.source && countryCode == other.countryCode && zipCode.Equals(other.zipCode);

    public override bool Equals(object obj) => Equals(obj as GeocodeResult);
    public override int GetHashCode() => HashCode.Combine(source, countryCode, zipCode);
  }
}
