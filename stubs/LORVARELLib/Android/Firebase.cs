// Stand-in for the maker's Android binding of Firebase Analytics: each logged event is printed on one line.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics {
  public static class FirebaseEvent {
    /// <summary>Firebase's limit on the length of a string parameter.</summary>
    public const int MAX_PARAM_VALUE_LENGTH = 100;

    /// <summary>How an over-long string parameter is cut: not at all, or keeping its left part.</summary>
    public enum Trim { None, Left }

    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();

    public static OneOf<string, long, double> param(long value) => new OneOf<string, long, double>(value);
    public static OneOf<string, long, double> param(double value) => new OneOf<string, long, double>(value);
  }

  public static class FirebaseEventExts {
    public static OneOf<string, long, double> firebaseParam(this string value, FirebaseEvent.Trim trim = FirebaseEvent.Trim.Left) =>
      new OneOf<string, long, double>(
        trim == FirebaseEvent.Trim.Left && value.Length > FirebaseEvent.MAX_PARAM_VALUE_LENGTH
          ? value.Substring(0, FirebaseEvent.MAX_PARAM_VALUE_LENGTH) : value
      );
  }

  /// <summary>Firebase Analytics: prints each event instead of sending it.</summary>
  public class FirebaseAnalytics {
    public void logEvent(string name, IDictionary<string, OneOf<string, long, double>> parameters) =>
      UnityEngine.Debug.Log($"[Firebase] {name} {string.Join(", ", parameters.Select(kv => $"{kv.Key}={kv.Value}"))}");
  }
}
