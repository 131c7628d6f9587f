/*
 * Defines three loader analytics events, each turning its readonly constructor fields into two
 * outputs: a Google Analytics event from toGA and a Firebase parameter dictionary from
 * firebaseParams. The geocode cache event also has value equality based only on its result, while
 * the config state event turns an optional success-or-failure result into a short status word used
 * by both outputs.
 */
using System;
using com.beltelor.LORVARELGame.Data;
using System.Collections.Generic;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.LORVARELGame.Analytics {
  public class AE_Loader_GeocodeCacheUpdate : IConvertableToGAEvent, IEquatable<AE_Loader_GeocodeCacheUpdate> {
    public readonly GeocodeResult result;

    public string eventName => "loader_geocode_cache_update";

    public AE_Loader_GeocodeCacheUpdate(GeocodeResult result) {
      this.result = result;
    }
    #region Equals

    public bool Equals(AE_Loader_GeocodeCacheUpdate other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      return result.Equals(other.result);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(obj, null)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Comparing exact runtime types means an instance of a subclass is never equal to an
      // instance of this class, even when the results match.
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_Loader_GeocodeCacheUpdate) obj);
    }

    public override int GetHashCode() {
      return result.GetHashCode();
    }

    /// <summary>
    /// The static object.Equals returns true for two nulls and false for one null, and otherwise
    /// calls the Equals(object) override, so neither operator throws on null operands.
    /// </summary>
    public static bool operator ==(AE_Loader_GeocodeCacheUpdate left, AE_Loader_GeocodeCacheUpdate right) {
      return Equals(left, right);
    }

    public static bool operator !=(AE_Loader_GeocodeCacheUpdate left, AE_Loader_GeocodeCacheUpdate right) {
      return !Equals(left, right);
    }

    #endregion

    public GAEvent toGA() => new GAEvent(eventName, result.source.ToString(), result.countryCode);

    /// <summary>
    /// Source and country_code are always added, but zip_code is added only when the zip code
    /// option holds a value.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd(
        "source",
        result.source.ToString().firebaseParam(FirebaseEvent.Trim.None)
      )
      .addAnd(
        "country_code",
        result.countryCode.firebaseParam(FirebaseEvent.Trim.None)
      )
      .addOptAnd(
        "zip_code",
        result.zipCode.value.map(a => a.firebaseParam(FirebaseEvent.Trim.None))
      );
  }

  public class AE_Loader_ReportConfigState : IConvertableToGAEvent {
    public readonly string configName;
    public readonly Option<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> result;
    public readonly bool cached;

    public string eventName => "loader_report_config_state";

    public AE_Loader_ReportConfigState(
      string configName,
      Option<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> result,
      bool cached) {
      this.configName = configName;
      this.result = result;
      this.cached = cached;
    }

    /// <summary>
    /// No result at all is reported as "timeout", a left value as "failure" and a right value as
    /// "success"; for example, a right value with cached true gives the GA label
    /// "success-has-cached".
    /// </summary>
    string resultStr =>
      result.fold(
        "timeout",
        e => e.fold(_ => "failure", _ => "success")
      );

    public GAEvent toGA() => new GAEvent(eventName, resultStr + (cached ? "-has-cached" : "-not-cached"), configName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("config_name", configName.firebaseParam(FirebaseEvent.Trim.None))
      .addAnd("result", resultStr.firebaseParam(FirebaseEvent.Trim.None))
      .addAnd("cached", cached.ToString().firebaseParam(FirebaseEvent.Trim.None));
  }

  public class AE_Loader_InitCfg_LORVARELGame : IConvertableToGAEvent {
    public readonly bool cached;

    public string eventName => "loader_init_cfg_tlpgame";

    public AE_Loader_InitCfg_LORVARELGame(bool cached) {
      this.cached = cached;
    }


    /// <summary>
    /// The GA event's middle field is null, and the cached flag goes in the last field as
    /// "has-cached" or "not-cached".
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, cached ? "has-cached" : "not-cached");

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd(
          "cached",
          cached.ToString().firebaseParam(FirebaseEvent.Trim.None)
        );
  }
}
