// Stand-in for the maker's Google Analytics client: each hit is printed on one line instead of sent.
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>Where the user came from (a campaign referrer).</summary>
  public class GAReferrer {}

  public class GAEvent {
    public readonly string category, action, label;
    public readonly int? value;
    public readonly Option<GAReferrer> referrer;

    /// <summary>
    /// Custom dimensions and metrics are accepted but not kept, so they appear neither in the
    /// fields nor in the printed hit, unlike a Google Analytics hit, which carries them.
    /// </summary>
    public GAEvent(
      string category, string action = null, string label = null, int? value = null,
      IDictionary<int, string> customDimensions = null, IDictionary<int, float> customMetrics = null,
      Option<GAReferrer> referrer = default
    ) {
      this.category = category;
      this.action = action;
      this.label = label;
      this.value = value;
      this.referrer = referrer;
    }

    public override string ToString() =>
      $"category={category} action={action} label={label} value={value} referrer={referrer}";
  }

  public class GATiming {
    public readonly string category, variable, label;
    public readonly int timeMs;
    public readonly Option<GAReferrer> referrer;

    /// <summary>
    /// Custom dimensions and metrics are dropped here too.
    /// </summary>
    public GATiming(
      string category, string variable, int timeMs, string label = null,
      IDictionary<int, string> customDimensions = null, IDictionary<int, float> customMetrics = null,
      Option<GAReferrer> referrer = default
    ) {
      this.category = category;
      this.variable = variable;
      this.timeMs = timeMs;
      this.label = label;
      this.referrer = referrer;
    }

    public override string ToString() =>
      $"category={category} variable={variable} time={timeMs}ms label={label} referrer={referrer}";
  }

  public class GAAppView {
    public readonly string screenName;
    public GAAppView(string screenName) { this.screenName = screenName; }
    public override string ToString() => $"screen={screenName}";
  }

  /// <summary>The client: prints each hit instead of sending it.</summary>
  public class GAClient {
    /// <summary>
    /// Both IDs are ignored, though Google Analytics needs them on every hit.
    /// </summary>
    public GAClient(string trackingId, string clientId) { }

    public void send(GAEvent e) => print("event " + e);
    public void send(GATiming t) => print("timing " + t);
    public void send(GAAppView v) => print("appview " + v);

    void print(string hit) => UnityEngine.Debug.Log($"[GA] {hit}");
  }
}
